namespace ObdeVex.Modules.Common.Properties
{
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
  public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    public static Settings Default => defaultInstance;

    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("www.vendor.example")]
    public string BraleraHomePageAddress
    {
      get => ((string)(this["BraleraHomePageAddress"]));
      set => this["BraleraHomePageAddress"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("info@vendor.example")]
    public string BraleraMailAddress
    {
      get => ((string)(this["BraleraMailAddress"]));
      set => this["BraleraMailAddress"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("True")]
    public bool AddComment
    {
      get => ((bool)(this["AddComment"]));
      set => this["AddComment"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("True")]
    public bool CalibrationDateVisibility
    {
      get => ((bool)(this["CalibrationDateVisibility"]));
      set => this["CalibrationDateVisibility"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("True")]
    public bool ShowUpdaterNotifications
    {
      get => ((bool)(this["ShowUpdaterNotifications"]));
      set => this["ShowUpdaterNotifications"] = value;
    }

    /// <summary>
    /// Where the update check reads the update descriptor (the newest version and its installer).
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/ObdeVex/update.xml")]
    public string UpdaterUrl
    {
      get => ((string)(this["UpdaterUrl"]));
      set => this["UpdaterUrl"] = value;
    }
  }
}
