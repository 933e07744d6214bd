namespace JalveRio.Properties {
    using System.Diagnostics;
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("JalveRio.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string RES_strbps {
            get {
                return ResourceManager.GetString("RES_strbps", resourceCulture);
            }
        }
        
        internal static string RES_strCancel {
            get {
                return ResourceManager.GetString("RES_strCancel", resourceCulture);
            }
        }
        
        internal static string RES_strCloseKakko {
            get {
                return ResourceManager.GetString("RES_strCloseKakko", resourceCulture);
            }
        }
        
        internal static string RES_strCopyMenu {
            get {
                return ResourceManager.GetString("RES_strCopyMenu", resourceCulture);
            }
        }
        
        internal static string RES_strCutMenu {
            get {
                return ResourceManager.GetString("RES_strCutMenu", resourceCulture);
            }
        }
        
        internal static string RES_strEndTimeCode {
            get {
                return ResourceManager.GetString("RES_strEndTimeCode", resourceCulture);
            }
        }
        
        internal static string RES_strFrameSize {
            get {
                return ResourceManager.GetString("RES_strFrameSize", resourceCulture);
            }
        }
        
        internal static string RES_strLatitude {
            get {
                return ResourceManager.GetString("RES_strLatitude", resourceCulture);
            }
        }
        
        internal static string RES_strLongitude {
            get {
                return ResourceManager.GetString("RES_strLongitude", resourceCulture);
            }
        }
        
        internal static string RES_strLower {
            get {
                return ResourceManager.GetString("RES_strLower", resourceCulture);
            }
        }
        
        internal static string RES_strMaker {
            get {
                return ResourceManager.GetString("RES_strMaker", resourceCulture);
            }
        }
        
        internal static string RES_strModel {
            get {
                return ResourceManager.GetString("RES_strModel", resourceCulture);
            }
        }
        
        internal static string RES_strMyPicture {
            get {
                return ResourceManager.GetString("RES_strMyPicture", resourceCulture);
            }
        }
        
        internal static string RES_strMyVideo {
            get {
                return ResourceManager.GetString("RES_strMyVideo", resourceCulture);
            }
        }
        
        internal static string RES_strNo {
            get {
                return ResourceManager.GetString("RES_strNo", resourceCulture);
            }
        }
        
        internal static string RES_strOpenKakko {
            get {
                return ResourceManager.GetString("RES_strOpenKakko", resourceCulture);
            }
        }
        
        internal static string RES_strPasteMenu {
            get {
                return ResourceManager.GetString("RES_strPasteMenu", resourceCulture);
            }
        }
        
        internal static string RES_strProgress {
            get {
                return ResourceManager.GetString("RES_strProgress", resourceCulture);
            }
        }
        
        internal static string RES_strProgressive {
            get {
                return ResourceManager.GetString("RES_strProgressive", resourceCulture);
            }
        }
        
        internal static string RES_strStartTimeCode {
            get {
                return ResourceManager.GetString("RES_strStartTimeCode", resourceCulture);
            }
        }
        
        internal static string RES_strUpper {
            get {
                return ResourceManager.GetString("RES_strUpper", resourceCulture);
            }
        }
        
        internal static string RES_strWarning {
            get {
                return ResourceManager.GetString("RES_strWarning", resourceCulture);
            }
        }
        
        internal static string RES_strYes {
            get {
                return ResourceManager.GetString("RES_strYes", resourceCulture);
            }
        }
        
        internal static string RES_v02_strArtist {
            get {
                return ResourceManager.GetString("RES_v02_strArtist", resourceCulture);
            }
        }
        
        internal static string RES_v02_strCategory {
            get {
                return ResourceManager.GetString("RES_v02_strCategory", resourceCulture);
            }
        }
        
        internal static string RES_v02_strGoogleMap {
            get {
                return ResourceManager.GetString("RES_v02_strGoogleMap", resourceCulture);
            }
        }
        
        internal static string RES_v02_strSearching {
            get {
                return ResourceManager.GetString("RES_v02_strSearching", resourceCulture);
            }
        }
        
        internal static string RES_v02_strTagName {
            get {
                return ResourceManager.GetString("RES_v02_strTagName", resourceCulture);
            }
        }
        
        internal static string RES_v03_strCh {
            get {
                return ResourceManager.GetString("RES_v03_strCh", resourceCulture);
            }
        }
        
        internal static string RES_v03_strClipName {
            get {
                return ResourceManager.GetString("RES_v03_strClipName", resourceCulture);
            }
        }
        
        internal static string RES_v03_strComputer {
            get {
                return ResourceManager.GetString("RES_v03_strComputer", resourceCulture);
            }
        }
        
        internal static string RES_v03_strDeleteLink {
            get {
                return ResourceManager.GetString("RES_v03_strDeleteLink", resourceCulture);
            }
        }
        
        internal static string RES_v03_strFavoriteFolder {
            get {
                return ResourceManager.GetString("RES_v03_strFavoriteFolder", resourceCulture);
            }
        }
        
        internal static string RES_v03_strFrameRate {
            get {
                return ResourceManager.GetString("RES_v03_strFrameRate", resourceCulture);
            }
        }
        
        internal static string RES_v03_strHz {
            get {
                return ResourceManager.GetString("RES_v03_strHz", resourceCulture);
            }
        }
        
        internal static string RES_v03_strImportedDate {
            get {
                return ResourceManager.GetString("RES_v03_strImportedDate", resourceCulture);
            }
        }
        
        internal static string RES_v03_strImportedName {
            get {
                return ResourceManager.GetString("RES_v03_strImportedName", resourceCulture);
            }
        }
        
        internal static string RES_v03_strRemoveableDevice {
            get {
                return ResourceManager.GetString("RES_v03_strRemoveableDevice", resourceCulture);
            }
        }
        
        internal static string RES_v07_strVideoStreamType {
            get {
                return ResourceManager.GetString("RES_v07_strVideoStreamType", resourceCulture);
            }
        }
    }
}
