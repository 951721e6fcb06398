namespace MMLPyuta.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MMLPyuta.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap DefTitle {
            get {
                object obj = ResourceManager.GetObject("DefTitle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DefTitleE {
            get {
                object obj = ResourceManager.GetObject("DefTitleE", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string err_env_syntax {
            get {
                return ResourceManager.GetString("err_env_syntax", resourceCulture);
            }
        }

        internal static string err_env_type {
            get {
                return ResourceManager.GetString("err_env_type", resourceCulture);
            }
        }

        internal static string err_illegal_cmd {
            get {
                return ResourceManager.GetString("err_illegal_cmd", resourceCulture);
            }
        }

        internal static string err_len_overflow {
            get {
                return ResourceManager.GetString("err_len_overflow", resourceCulture);
            }
        }

        internal static string err_loop_many {
            get {
                return ResourceManager.GetString("err_loop_many", resourceCulture);
            }
        }

        internal static string err_menv_overflow {
            get {
                return ResourceManager.GetString("err_menv_overflow", resourceCulture);
            }
        }

        internal static string err_no_cmd {
            get {
                return ResourceManager.GetString("err_no_cmd", resourceCulture);
            }
        }

        internal static string err_notelen_overflow {
            get {
                return ResourceManager.GetString("err_notelen_overflow", resourceCulture);
            }
        }

        internal static string err_noterange_overflow {
            get {
                return ResourceManager.GetString("err_noterange_overflow", resourceCulture);
            }
        }

        internal static string err_oct_overflow {
            get {
                return ResourceManager.GetString("err_oct_overflow", resourceCulture);
            }
        }

        internal static string err_octud_overflow {
            get {
                return ResourceManager.GetString("err_octud_overflow", resourceCulture);
            }
        }

        internal static string err_pch_overflow {
            get {
                return ResourceManager.GetString("err_pch_overflow", resourceCulture);
            }
        }

        internal static string err_senv_overflow {
            get {
                return ResourceManager.GetString("err_senv_overflow", resourceCulture);
            }
        }

        internal static string err_tempo_overflow {
            get {
                return ResourceManager.GetString("err_tempo_overflow", resourceCulture);
            }
        }

        internal static string err_ucmd_overflow {
            get {
                return ResourceManager.GetString("err_ucmd_overflow", resourceCulture);
            }
        }

        internal static string err_undef_senv {
            get {
                return ResourceManager.GetString("err_undef_senv", resourceCulture);
            }
        }

        internal static string err_vol_overflow {
            get {
                return ResourceManager.GetString("err_vol_overflow", resourceCulture);
            }
        }

        internal static string err_volud_overflow {
            get {
                return ResourceManager.GetString("err_volud_overflow", resourceCulture);
            }
        }

        internal static string err_wcmd_overflow {
            get {
                return ResourceManager.GetString("err_wcmd_overflow", resourceCulture);
            }
        }

        internal static string lang_mode {
            get {
                return ResourceManager.GetString("lang_mode", resourceCulture);
            }
        }

        internal static string str_asm_file {
            get {
                return ResourceManager.GetString("str_asm_file", resourceCulture);
            }
        }

        internal static string str_bin_file {
            get {
                return ResourceManager.GetString("str_bin_file", resourceCulture);
            }
        }

        internal static string str_err {
            get {
                return ResourceManager.GetString("str_err", resourceCulture);
            }
        }

        internal static string str_saved {
            get {
                return ResourceManager.GetString("str_saved", resourceCulture);
            }
        }

        internal static string str_txt_file {
            get {
                return ResourceManager.GetString("str_txt_file", resourceCulture);
            }
        }

        internal static string title_size_over {
            get {
                return ResourceManager.GetString("title_size_over", resourceCulture);
            }
        }
    }
}
