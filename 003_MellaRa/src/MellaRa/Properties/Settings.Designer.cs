namespace MellaRa.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int BufferSize
        {
            get =>
                ((int)(this[global::LookupKeys.Get(19738)]));
            set =>
                this[global::LookupKeys.Get(19738)]
                    = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LimitPointCount1
        {
            get => ((bool)(this[global::LookupKeys.Get(19821)]));
            set => this[global::LookupKeys.Get(19821)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LimitPointCountDraft1
        {
            get => ((bool)(this[global::LookupKeys.Get(19838)]));
            set => this[global::LookupKeys.Get(19838)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000000")]
        public int PointCountMax1
        {
            get =>
                ((int)(this[global::LookupKeys.Get(19796)]));
            set
                => this[global::LookupKeys.Get(19796)]
                    = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3000000")]
        public int PointCountMaxDraft1
        {
            get =>
                ((int)(this[global::LookupKeys.Get(19803)]));
            set => this[global::LookupKeys.Get(19803)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public int ZoomCoefficient1
        {
            get =>
                ((int)(this[global::LookupKeys.Get(19127)]));
            set => this[global::LookupKeys.Get(19127)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.33")]
        public double Photorefractive
        {
            get =>
                ((double)(this[global::LookupKeys.Get(19072)]));
            set => this[global::LookupKeys.Get(19072)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.75")]
        public double SpeedFactor
        {
            get =>
                ((double)(this[global::LookupKeys.Get(19088)]));
            set => this[global::LookupKeys.Get(19088)]
                = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.3")]
        public double RejectWaterSurfacePointsThickness
        {
            get =>
                ((double)(this[global::LookupKeys.Get(19172)]));
            set =>
                this[global::LookupKeys.Get(19172)]
                    = value;
        }

        private void SettingChangingEventHandler(
            object sender,
            global::System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSaving(
            object sender,
            global::System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
