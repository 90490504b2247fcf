namespace ObdeVex.Modules.Common.Properties
{
  public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
  {
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string T0
    {
      get => (string)this["T0"];
      set => this["T0"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string T1
    {
      get => (string)this["T1"];
      set => this["T1"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string T2
    {
      get => (string)this["T2"];
      set => this["T2"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string T3
    {
      get => (string)this["T3"];
      set => this["T3"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string PrintoutHeaderText
    {
      get => (string)this["PrintoutHeaderText"];
      set => this["PrintoutHeaderText"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string PrintoutAdditionalText
    {
      get => (string)this["PrintoutAdditionalText"];
      set => this["PrintoutAdditionalText"] = value;
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public byte[] CustomLogoAsByteArray
    {
      get => (byte[])this["CustomLogoAsByteArray"];
      set => this["CustomLogoAsByteArray"] = value;
    }
  }
}
