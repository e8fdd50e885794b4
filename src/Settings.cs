/*
 * Holds the user's menu items in one shared Settings object, read from and written to an XML file
 * beside the app's versioned data folder. Load replaces the shared instance only when the file
 * exists, otherwise the lazily created empty default stays; Save first stamps the running product
 * version into the object.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace NotificationPortal
{
    [Serializable()]
    public class Settings
    {
        #region SERIALIZATON

        public static void Load(string filePath)
        {
            if (File.Exists(filePath))
            {
                using (var stream = FileUtility.GetFileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, true, 100))
                {
                    XmlSerializer serializer = new(typeof(Settings));
                    // A failed deserialize throws before this assignment, leaving the previous
                    // Instance in place.
                    Instance = (Settings)serializer.Deserialize(stream);
                }
            }
        }

        public static void Load()
        {
            Load(GetSettingFilePath());
        }

        public static void Save(string filePath)
        {
            // Stamped on every save so the file records which product version wrote it.
            Instance._productVersion = Application.ProductVersion;

            using (var stream = FileUtility.GetFileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, true, 100))
            {
                XmlSerializer serializer = new(typeof(Settings));
                serializer.Serialize(stream, Instance);
            }
        }

        public static void Save()
        {
            Save(GetSettingFilePath());
        }

        #endregion SERIALIZATON

        #region インスタンス変数

        public string ProductVersion
        {
            get { return _productVersion; } 
            set { _productVersion = value; }
        }

        public List<MenuItem> MenuItems
        {
            get { return _menuItems; }
            set { _menuItems = value; }
        }

        /// <summary>
        /// First access creates an empty Settings if none was loaded or assigned.
        /// </summary>
        [XmlIgnore()]
        public static Settings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Settings();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        static Settings _instance;
        public static readonly string SETTING_FILE_NAME = "Settings.xml";

        protected string _productVersion = "";
        List<MenuItem> _menuItems = new();

        #endregion インスタンス変数

        #region ユーザ設定ファイルのパスを取得

        public static string GetSettingFilePath()
        {
            // UserAppDataPath ends in a product-version folder; cutting at its last separator
            // drops it, so ...\Company\Product\<version> gives ...\Company\Product\Settings.xml
            // and all versions share one file.
            var index = Application.UserAppDataPath.LastIndexOf(Path.DirectorySeparatorChar);
            return Path.Combine(Application.UserAppDataPath.Substring(0, index), SETTING_FILE_NAME);
        }

        #endregion ユーザ設定ファイルのパスを取得
    }
}
