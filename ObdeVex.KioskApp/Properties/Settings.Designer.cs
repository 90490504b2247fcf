namespace ObdeVex.KioskApp.Properties
{
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
  internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    public static Settings Default => defaultInstance;

    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

    /// <summary>
    /// The name of the UI culture chosen in the settings; empty keeps the culture of the system.
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string SelectedCulture
    {
      get => ((string)(this["SelectedCulture"]));
      set => this["SelectedCulture"] = value;
    }

    /// <summary>
    /// The names of the text fields, separated by '|', whose focus shrinks the content of the
    /// window so that the on-screen keyboard does not cover it.
    /// </summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("PINBox")]
    public string TextFieldsToCollapseApp
    {
      get => ((string)(this["TextFieldsToCollapseApp"]));
    }
  }
}
