namespace MellaRa.Properties
{

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(global::LookupKeys.Get(19142), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get =>
                resourceCulture; 
            set =>
                resourceCulture = value; 
        }

        internal static string LocalizedText01 =>
            Manager.GetString(global::LookupKeys.Get(18989), resourceCulture);

        internal static string LocalizedText02 =>
            Manager.GetString(global::LookupKeys.Get(18985), resourceCulture);

        internal static string LocalizedText03 =>
            Manager.GetString(global::LookupKeys.Get(19003), resourceCulture);

        internal static string LocalizedText04 =>
            Manager.GetString(global::LookupKeys.Get(18955), resourceCulture);

        internal static string LocalizedText05 =>
            Manager.GetString(global::LookupKeys.Get(18961), resourceCulture);

        internal static string LocalizedText06 =>
            Manager.GetString(global::LookupKeys.Get(18971), resourceCulture);

        internal static string LocalizedText07 =>
            Manager.GetString(global::LookupKeys.Get(19058), resourceCulture);

        internal static string LocalizedText08 =>
            Manager.GetString(global::LookupKeys.Get(19014), resourceCulture);

        internal static string LocalizedText09 =>
            Manager.GetString(global::LookupKeys.Get(19038), resourceCulture);

        internal static string LocalizedText10 =>
            Manager.GetString(global::LookupKeys.Get(19383), resourceCulture);

        internal static string LocalizedText11 =>
            Manager.GetString(global::LookupKeys.Get(19390), resourceCulture);

        internal static string LocalizedText12 =>
            Manager.GetString(global::LookupKeys.Get(19339), resourceCulture);

        internal static string LocalizedText13 =>
            Manager.GetString(global::LookupKeys.Get(19428), resourceCulture);

        internal static string LocalizedText14 =>
            Manager.GetString(global::LookupKeys.Get(19435), resourceCulture);

        internal static string LocalizedText15 =>
            Manager.GetString(global::LookupKeys.Get(19455), resourceCulture);

        internal static string LocalizedText16 =>
            Manager.GetString(global::LookupKeys.Get(19413), resourceCulture);

        internal static string LocalizedText17 =>
            Manager.GetString(global::LookupKeys.Get(19417), resourceCulture);

        internal static string LocalizedText18 =>
            Manager.GetString(global::LookupKeys.Get(19247), resourceCulture);

        internal static string LocalizedText19 =>
            Manager.GetString(global::LookupKeys.Get(19251), resourceCulture);

        internal static string LocalizedText20 =>
            Manager.GetString(global::LookupKeys.Get(19214), resourceCulture);

        internal static string LocalizedText21 =>
            Manager.GetString(global::LookupKeys.Get(19221), resourceCulture);

        internal static string LocalizedText22 =>
            Manager.GetString(global::LookupKeys.Get(19299), resourceCulture);

        internal static string LocalizedText23 =>
            Manager.GetString(global::LookupKeys.Get(19327), resourceCulture);

        internal static string LocalizedText24 =>
            Manager.GetString(global::LookupKeys.Get(19277), resourceCulture);

        internal static string LocalizedText25 =>
            Manager.GetString(global::LookupKeys.Get(19288), resourceCulture);

        internal static string LocalizedText26 =>
            Manager.GetString(global::LookupKeys.Get(18614), resourceCulture);

        internal static string LocalizedText27 =>
            Manager.GetString(global::LookupKeys.Get(18581), resourceCulture);

        internal static string LocalizedText28 =>
            Manager.GetString(global::LookupKeys.Get(18662), resourceCulture);

        internal static string LocalizedText29 =>
            Manager.GetString(global::LookupKeys.Get(18672), resourceCulture);

        internal static string LocalizedText30 =>
            Manager.GetString(global::LookupKeys.Get(18631), resourceCulture);

        internal static string LocalizedText31 =>
            Manager.GetString(global::LookupKeys.Get(18633), resourceCulture);

        internal static string LocalizedText32 =>
            Manager.GetString(global::LookupKeys.Get(18469), resourceCulture);

        internal static string LocalizedText33 =>
            Manager.GetString(global::LookupKeys.Get(18487), resourceCulture);

        internal static string LocalizedText34 =>
            Manager.GetString(global::LookupKeys.Get(18444), resourceCulture);

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage01 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18443), resourceCulture)));

        internal static string LocalizedText35 =>
            Manager.GetString(global::LookupKeys.Get(18456), resourceCulture);

        internal static string LocalizedText36 =>
            Manager.GetString(global::LookupKeys.Get(18531), resourceCulture);

        internal static string LocalizedText37 =>
            Manager.GetString(global::LookupKeys.Get(18556), resourceCulture);

        internal static string LocalizedText38 =>
            Manager.GetString(global::LookupKeys.Get(18507), resourceCulture);

        internal static string LocalizedText39 =>
            Manager.GetString(global::LookupKeys.Get(18854), resourceCulture);

        internal static string LocalizedText40 =>
            Manager.GetString(global::LookupKeys.Get(18864), resourceCulture);

        internal static string LocalizedText41 =>
            Manager.GetString(global::LookupKeys.Get(18829), resourceCulture);

        internal static string LocalizedText42 =>
            Manager.GetString(global::LookupKeys.Get(18846), resourceCulture);

        internal static string LocalizedText43 =>
            Manager.GetString(global::LookupKeys.Get(18917), resourceCulture);

        internal static string LocalizedText44 =>
            Manager.GetString(global::LookupKeys.Get(18932), resourceCulture);

        internal static string LocalizedText45 =>
            Manager.GetString(global::LookupKeys.Get(18886), resourceCulture);

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage02 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18882), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage03 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18896), resourceCulture)));

        internal static string LocalizedText46 =>
            Manager.GetString(global::LookupKeys.Get(18725), resourceCulture);

        internal static string LocalizedText47 =>
            Manager.GetString(global::LookupKeys.Get(18731), resourceCulture);

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage04 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18736), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage05 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18692), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage06 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18703), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage07 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(18706), resourceCulture)));

        internal static string LocalizedText48 =>
            Manager.GetString(global::LookupKeys.Get(18789), resourceCulture);

        internal static string LocalizedText49 =>
            Manager.GetString(global::LookupKeys.Get(18798), resourceCulture);

        internal static string LocalizedText50 =>
            Manager.GetString(global::LookupKeys.Get(18801), resourceCulture);

        internal static string LocalizedText51 =>
            Manager.GetString(global::LookupKeys.Get(18752), resourceCulture);

        internal static string LocalizedText52 =>
            Manager.GetString(global::LookupKeys.Get(18766), resourceCulture);

        internal static string LocalizedText53 =>
            Manager.GetString(global::LookupKeys.Get(18769), resourceCulture);

        internal static string LocalizedText54 =>
            Manager.GetString(global::LookupKeys.Get(30380), resourceCulture);

        internal static string LocalizedText55 =>
            Manager.GetString(global::LookupKeys.Get(30341), resourceCulture);

        internal static string LocalizedText56 =>
            Manager.GetString(global::LookupKeys.Get(30362), resourceCulture);

        internal static string LocalizedText57 =>
            Manager.GetString(global::LookupKeys.Get(30463), resourceCulture);

        internal static string LocalizedText58 =>
            Manager.GetString(global::LookupKeys.Get(30411), resourceCulture);

        internal static string LocalizedText59 =>
            Manager.GetString(global::LookupKeys.Get(30426), resourceCulture);

        internal static string LocalizedText60 =>
            Manager.GetString(global::LookupKeys.Get(30246), resourceCulture);

        internal static string LocalizedText61 =>
            Manager.GetString(global::LookupKeys.Get(30256), resourceCulture);

        internal static string LocalizedText62 =>
            Manager.GetString(global::LookupKeys.Get(30271), resourceCulture);

        internal static string LocalizedText63 =>
            Manager.GetString(global::LookupKeys.Get(30221), resourceCulture);

        internal static string LocalizedText64 =>
            Manager.GetString(global::LookupKeys.Get(30232), resourceCulture);

        internal static string LocalizedText65 =>
            Manager.GetString(global::LookupKeys.Get(30327), resourceCulture);

        internal static string LocalizedText66 =>
            Manager.GetString(global::LookupKeys.Get(30285), resourceCulture);

        internal static string LocalizedText67 =>
            Manager.GetString(global::LookupKeys.Get(30293), resourceCulture);

        internal static string LocalizedText68 =>
            Manager.GetString(global::LookupKeys.Get(30301), resourceCulture);

        internal static string LocalizedText69 =>
            Manager.GetString(global::LookupKeys.Get(30297), resourceCulture);

        internal static string LocalizedText70 =>
            Manager.GetString(global::LookupKeys.Get(30639), resourceCulture);

        internal static string LocalizedText71 =>
            Manager.GetString(global::LookupKeys.Get(30653), resourceCulture);

        internal static string LocalizedText72 =>
            Manager.GetString(global::LookupKeys.Get(30597), resourceCulture);

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage08 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30605), resourceCulture)));

        internal static string LocalizedText73 =>
            Manager.GetString(global::LookupKeys.Get(30620), resourceCulture);

        internal static string LocalizedText74 =>
            Manager.GetString(global::LookupKeys.Get(30713), resourceCulture);

        internal static string LocalizedText75 =>
            Manager.GetString(global::LookupKeys.Get(30664), resourceCulture);

        internal static string LocalizedText76 =>
            Manager.GetString(global::LookupKeys.Get(30678), resourceCulture);

        internal static string LocalizedText77 =>
            Manager.GetString(global::LookupKeys.Get(30675), resourceCulture);

        internal static string LocalizedText78 =>
            Manager.GetString(global::LookupKeys.Get(30680), resourceCulture);

        internal static string LocalizedText79 =>
            Manager.GetString(global::LookupKeys.Get(30503), resourceCulture);

        internal static string LocalizedText80 =>
            Manager.GetString(global::LookupKeys.Get(30508), resourceCulture);

        internal static string LocalizedText81 =>
            Manager.GetString(global::LookupKeys.Get(30505), resourceCulture);

        internal static string LocalizedText82 =>
            Manager.GetString(global::LookupKeys.Get(30512), resourceCulture);

        internal static string LocalizedText83 =>
            Manager.GetString(global::LookupKeys.Get(30525), resourceCulture);

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage09 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30522), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage10 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30476), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage11 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30485), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage12 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30488), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage13 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30562), resourceCulture)));

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap LocalizedImage14 =>
            ((global::System.Drawing.Bitmap)(Manager.GetObject(global::LookupKeys.Get(30582), resourceCulture)));

        internal static string LocalizedText84 =>
            Manager.GetString(global::LookupKeys.Get(30585), resourceCulture);
    }
}
