namespace PrivaNix.Properties
{
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.0.0.0")]
public partial class UserSettings : global::System.Configuration.ApplicationSettingsBase {
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("false")]
    public bool CheckForUpdate {
        get {
            return ((bool)(this["CheckForUpdate"]));
        }
        set {
            this["CheckForUpdate"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    public bool FirstOpen {
        get {
            return ((bool)(this["FirstOpen"]));
        }
        set {
            this["FirstOpen"] = value;
        }
    }
}
}
