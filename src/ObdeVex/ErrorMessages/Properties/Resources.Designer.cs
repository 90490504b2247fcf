namespace ObdeVex.ErrorMessages.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   Written for the error messages that 009, 010 and 020 use (the resources project is not in the
    ///   repo); its strings are in Resources.resx beside it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObdeVex.ErrorMessages.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter cannot be null.
        /// </summary>
        public static string Parameter_cannot_be_null {
            get {
                return ResourceManager.GetString("Parameter_cannot_be_null", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password and password confirmation do not match.
        /// </summary>
        public static string Password_and_password_confirmation_do_not_match {
            get {
                return ResourceManager.GetString("Password_and_password_confirmation_do_not_match", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password length must be between 8 and 16 characters.
        /// </summary>
        public static string Password_length_must_be_between_8_and_16_characters {
            get {
                return ResourceManager.GetString("Password_length_must_be_between_8_and_16_characters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password must contain only Latin letters and digits.
        /// </summary>
        public static string Password_must_contain_only_latin_letters_and_digit {
            get {
                return ResourceManager.GetString("Password_must_contain_only_latin_letters_and_digit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This constructor should not be called for databases other than Noah or Atlas.
        /// </summary>
        public static string This_constructor_should_not_be_call_for_databases_other_than_Noah_or_Atlas {
            get {
                return ResourceManager.GetString("This_constructor_should_not_be_call_for_databases_other_than_Noah_or_Atlas", resourceCulture);
            }
        }
    }
}
