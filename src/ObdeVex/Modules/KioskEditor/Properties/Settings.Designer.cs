namespace ObdeVex.Modules.KioskEditor.Properties {
    
    
    /// <summary>
    /// The editor's preview of the target kiosk screen, per user: its resolution in pixels and its
    /// scale in percent.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.2.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint TargetMachineResolutionX {
            get {
                return ((uint)(this["TargetMachineResolutionX"]));
            }
            set {
                this["TargetMachineResolutionX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint TargetMachineResolutionY {
            get {
                return ((uint)(this["TargetMachineResolutionY"]));
            }
            set {
                this["TargetMachineResolutionY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public uint TargetMachineScale {
            get {
                return ((uint)(this["TargetMachineScale"]));
            }
            set {
                this["TargetMachineScale"] = value;
            }
        }
    }
}
