namespace FeatureFcc {
    /// <summary>
    ///   En klass för åtkomst till lokaliserade strängar för F.offset och så vidare.
    /// </summary>
    // Den här klassen har genererats automatiskt av klassen StronglyTypedResourceBuilder
    // med hjälp av ett verktyg, till exempel ResGen eller Visual Studio.
    // Om du vill lägga till eller ta bort en medlem redigerar du .ResX-filen och kör sedan om ResGen
    // med alternativet /str eller bygger om ditt VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returnerar den cachelagrade ResourceManager-instans som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceLoader {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FeatureFcc.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter CurrentUICulture-egenskapen för den aktuella tråden för alla
        ///   resurshanteringsuppslagningar som använder den här starkt skrivna resursklassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string TxPowerLabel {
            get {
                return ResourceLoader.GetString("TxPower", resourceCulture);
            }
        }

        internal static string UnusedTextOne {
            get {
                return ResourceLoader.GetString("ErrorMessageConfig", resourceCulture);
            }
        }

        internal static string LightLevelLabel {
            get {
                return ResourceLoader.GetString("LightLevel", resourceCulture);
            }
        }

        internal static string TestIdLabel {
            get {
                return ResourceLoader.GetString("TestId", resourceCulture);
            }
        }

        internal static string TestIdZeroLabel {
            get {
                return ResourceLoader.GetString("None", resourceCulture);
            }
        }

        internal static string TestIdThreeLabel {
            get {
                return ResourceLoader.GetString("ZigBeeMultiChannel", resourceCulture);
            }
        }

        internal static string TestIdFourLabel {
            get {
                return ResourceLoader.GetString("SubGhz915Mhz", resourceCulture);
            }
        }

        internal static string TestIdFiveLabel {
            get {
                return ResourceLoader.GetString("SubGhz868Mhz", resourceCulture);
            }
        }

        internal static string UnusedTextTwo {
            get {
                return ResourceLoader.GetString("ErrorMessageIncomplete", resourceCulture);
            }
        }

        internal static string ZigBeeChannelLabel {
            get {
                return ResourceLoader.GetString("ZigBeeChannel", resourceCulture);
            }
        }

        internal static string ZigBeeChannelTextFormat {
            get {
                return ResourceLoader.GetString("ZigbeeChannelNumber", resourceCulture);
            }
        }

        internal static string UnusedTextThree {
            get {
                return ResourceLoader.GetString("ErrorMessageTestInProgress", resourceCulture);
            }
        }
    }
}
