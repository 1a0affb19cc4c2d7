/*
 * Keeps the application's options in one static dictionary keyed by the names in UserOverrides,
 * stores it AES-encrypted in options.dat in the application folder, and mirrors each value into
 * the exe configuration. LoadCustomSettings must run first: it writes defaults or reads the
 * file, then builds the connection string for the selected database type and saves the exe
 * configuration. SetPropertyValue writes to both the dictionary and the configuration, while
 * GetPropertyValue reads only the dictionary. Save rebuilds the connection string, saves the
 * configuration and re-encrypts the whole dictionary.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms.PropertyGridInternal;
using Microsoft.Win32;

namespace MineRex
{
    /// <summary>
    /// All state here is static and has no locking, so the calls assume one thread at a time.
    /// </summary>
    static class CustomSettings
    {

        /// <summary>
        /// Full path of options.dat, set by LoadCustomSettings from the application folder.
        /// </summary>
        private static string OptionsFilePath;
        /// <summary>
        /// Maps each UserOverrides name to its value. The defaults are strings, except
        /// CslaPrincipalCacheSize, which is an int. The four connection-string names hold
        /// MyConnectionString objects.
        /// </summary>
        private static Dictionary<string, object> _Settings = new Dictionary<string, object>();
        

        /// <summary>
        /// The exe's own configuration. Changes to its connection strings reach disk only when
        /// Config.Save runs.
        /// </summary>
        internal static Configuration Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        /// <summary>
        /// Save and Load both use this key and IV, so changing either makes an existing options.dat
        /// unreadable.
        /// </summary>
        private static byte[] Key = System.Text.Encoding.ASCII.GetBytes("PLACEHOLDER-AES-KEY-32-CHARS-XXX");
        private static byte[] IV = System.Text.Encoding.ASCII.GetBytes("PLACEHOLDER-IV16");
        /// <summary>
        /// Every accessor converts an Overrides value to an int and indexes this array, so the
        /// order must line up with the Overrides values. For example, index 14 is "DatabaseType",
        /// so the Overrides value 14 reads and writes that option.
        /// </summary>
        internal static string[] UserOverrides = 
        {        
            "CslaAuthentication",
            "CslaDataPortalProxy",
            "CslaDataPortalUrl",
            "CslaAuthorizationProvider",
            "CslaDataPortalExceptionInspector",
            "CslaAutoCloneOnUpdate",
            "CslaIsInRoleProvider",
            "CslaSerializationFormatter",
            "CslaPropertyChangedMode",
            "CslaPropertyInfoFactory",
            "DatabaseServerAddress",
            "ServerDatabaseName",
            "DatabaseServerUserId",
            "DatabaseServerPassword",
            "DatabaseType",
            "DatabaseName",
            "AccessPassword",
            "dbProvider",
            "CslaPrincipalCacheSize",
            "CslaUseBinaryXml",
            "Access2007",
            "Access2000",
            "MySQL",
            "PostgreSQL",
            "Port"
        };

        internal static object GetPropertyValue(Overrides PropertyName)
        {
            // The dictionary indexer throws KeyNotFoundException for a name never set, which is
            // every name until LoadCustomSettings has run.
            object value = _Settings[UserOverrides[System.Convert.ToInt32(PropertyName)]];
            // A stored null comes back as empty text for ordinary options, so callers can call
            // ToString on them without a check. The four connection-string entries stay null.
            if (value == null)
            {
                if (UserOverrides[System.Convert.ToInt32(PropertyName)] != "Access2007" 
                    && UserOverrides[System.Convert.ToInt32(PropertyName)] != "Access2000" 
                    && UserOverrides[System.Convert.ToInt32(PropertyName)] != "MySQL"
                    && UserOverrides[System.Convert.ToInt32(PropertyName)] != "PostgreSQL")
                {
                    return string.Empty;
                }
                return null;
            }
            return value;
        }

        /// <summary>
        /// Updates the dictionary first and then mirrors the value into configuration. Nothing
        /// reaches options.dat until Save runs.
        /// </summary>
        internal static void SetPropertyValue(Overrides PropertyName, object value)
        {
            _Settings[UserOverrides[System.Convert.ToInt32(PropertyName)]] = value;
            SetConfigPropertyValue(UserOverrides[System.Convert.ToInt32(PropertyName)], value);
        }

        private static void SetConfigPropertyValue(string PropertyName, object value)
        {

            if ((value != null))
            {
                // MyConnectionString values are kept out of AppSettings. Every other non-null
                // value is stored as its ToString text, so the int 0 becomes "0".
                if (!(value.GetType().IsAssignableFrom(typeof(MyConnectionString))))
                {
                    Config.AppSettings.Settings.Remove(PropertyName);
                    Config.AppSettings.Settings.Add(PropertyName, value.ToString());
                    ConfigurationManager.RefreshSection("AppSettings");
                }
            }
            else
            {
                // A null connection-string entry removes any entry of that name from Config's
                // connectionStrings section. Other nulls are stored as empty text.
                if (PropertyName == "Access2007" || PropertyName == "Access2000" || PropertyName == "MySQL" || PropertyName == "PostgreSQL")
                {
                    Config.ConnectionStrings.ConnectionStrings.Remove(PropertyName);
                    ConfigurationManager.RefreshSection("connectionStrings");
                }
                else
                {
                    Config.AppSettings.Settings.Remove(PropertyName);
                    Config.AppSettings.Settings.Add(PropertyName, string.Empty);
                    ConfigurationManager.RefreshSection("AppSettings");
                }
            }

        }

        /// <summary>
        /// The connection string is rebuilt before Config.Save, so the configuration file and
        /// options.dat reflect the same options. The dictionary is then serialized with
        /// BinaryFormatter through an AES encryptor, replacing FileName entirely.
        /// </summary>
        internal static void Save(string FileName)
        {
            
            BuildConnectionString();
            Config.Save();

            ConfigurationManager.RefreshSection("connectionStrings");

            FileStream StateFile = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            BinaryFormatter Serializer = new BinaryFormatter();
            AesManaged aesManaged = new AesManaged();      
            CryptoStream cStream = new CryptoStream(StateFile,
                aesManaged.CreateEncryptor(Key, IV), 
                CryptoStreamMode.Write);
            Serializer.Serialize(cStream, _Settings);

            // Closing the CryptoStream writes its final padded block and closes StateFile too, so
            // it must come first. The second Close only repeats that.
            cStream.Close(); 
            StateFile.Close(); 

        }

        internal static void LoadCustomSettings(string ApplicationFolderPath)
        {

            // Must run before any GetPropertyValue call, because until now _Settings is empty and
            // every lookup throws.
            OptionsFilePath = System.IO.Path.Combine(ApplicationFolderPath, "options.dat");
            //Check For the existence of a serialized AppSettings
            if (!File.Exists(OptionsFilePath))
            {
                
                // On first run, every UserOverrides name except the four connection-string entries
                // gets a default here. BuildConnectionString then fills only the entry for the
                // default type, Access2000.
                SetPropertyValue(Overrides.CslaAuthentication, "Csla");
                SetPropertyValue(Overrides.CslaDataPortalProxy, string.Empty);
                SetPropertyValue(Overrides.CslaDataPortalUrl, string.Empty);
                SetPropertyValue(Overrides.CslaAuthorizationProvider, string.Empty);
                SetPropertyValue(Overrides.CslaDataPortalExceptionInspector, string.Empty);
                SetPropertyValue(Overrides.CslaAutoCloneOnUpdate, "true");
                SetPropertyValue(Overrides.CslaIsInRoleProvider, string.Empty);
                SetPropertyValue(Overrides.CslaSerializationFormatter, "BinaryFormatter");
                SetPropertyValue(Overrides.CslaPropertyChangedMode, "Xaml");
                SetPropertyValue(Overrides.CslaPropertyInfoFactory, string.Empty);
                SetPropertyValue(Overrides.DatabaseServerAddress, string.Empty);
                SetPropertyValue(Overrides.ServerDatabaseName, string.Empty);
                SetPropertyValue(Overrides.DatabaseServerUserId, string.Empty);
                SetPropertyValue(Overrides.DatabaseServerPassword, string.Empty);
                SetPropertyValue(Overrides.DatabaseType, "Access2000");

                //Mdb File
                SetPropertyValue(Overrides.DatabaseName, System.IO.Path.Combine(ApplicationFolderPath, "CLEvaluator.mdb"));
                
                SetPropertyValue(Overrides.AccessPassword, "ACCESS_PASSWORD_PLACEHOLDER");
                SetPropertyValue(Overrides.dbProvider, "System.Data.OleDb");
                SetPropertyValue(Overrides.CslaPrincipalCacheSize, 0);
                SetPropertyValue(Overrides.CslaUseBinaryXml, string.Empty);
                SetPropertyValue(Overrides.Port, string.Empty);
                BuildConnectionString();
                Config.Save(ConfigurationSaveMode.Full);
                // Save rebuilds the connection string and saves Config once more, then writes
                // options.dat so the next start takes the file branch.
                Save(OptionsFilePath);
            }
            else
            {
                // Load replaces the whole dictionary with the file's contents. An option missing
                // from the file is then missing from _Settings, and reading it throws.
                Load(OptionsFilePath);
                BuildConnectionString();
                Config.Save(ConfigurationSaveMode.Full);
            }

        }

        /// <summary>
        /// Formats a connection string for the selected DatabaseType from the stored options and
        /// stores it under that type's own name through SetPropertyValue. An empty DatabaseType
        /// falls back to Access2000. Any other unlisted name matches no case, so nothing is built.
        /// </summary>
        private static void BuildConnectionString()
        {

            string ConnectionString = "";
            string ServerAddress = "";
            string Port = "";
            string Uid = "";
            string Pwd = "";
            string DB = "";
            MyConnectionString cs;
            string DBType = "";

            if (string.IsNullOrEmpty(GetPropertyValue(Overrides.DatabaseType).ToString()))
            {
                DBType = "Access2000";
            }
            else
            {
                DBType = GetPropertyValue(Overrides.DatabaseType).ToString();
            }

            string dbPath = string.Empty;
            switch (DBType)
            {
                case ("Access2007"):
                   
                        // If DatabaseName holds something other than a string, the cast throws and
                        // is swallowed, leaving dbPath empty.
                        try
                        {
                            dbPath = (string)GetPropertyValue(Overrides.DatabaseName);
                        }
                        catch
                        {
                        }
                        // The provider goes into MyConnectionString rather than into the string,
                        // so the ACE and Jet cases share the same text format.
                        ConnectionString = string.Format("Data Source={0};Jet OLEDB:Database Password={1};Persist Security Info=False;", dbPath, (string)GetPropertyValue(Overrides.AccessPassword));
                        cs = new MyConnectionString(DBType, ConnectionString, "Microsoft.ACE.OLEDB.12.0");
                        SetPropertyValue(Overrides.Access2007, cs);
                        break;

                case ("Access2000"):
                    try
                    {
                        dbPath = (string)GetPropertyValue(Overrides.DatabaseName);
                    }
                    catch
                    {
                    }
                    ConnectionString = string.Format("Data Source={0};Jet OLEDB:Database Password={1};Persist Security Info=False;", dbPath, (string)GetPropertyValue(Overrides.AccessPassword));
                    cs = new MyConnectionString(DBType, ConnectionString, "Microsoft.Jet.OLEDB.4.0");
                    SetPropertyValue(Overrides.Access2000, cs);
                    break;

                case ("MySQL"):
                    
                    if (GetPropertyValue(Overrides.DatabaseServerAddress).ToString().Length > 0)
                    {
                        ServerAddress = GetPropertyValue(Overrides.DatabaseServerAddress).ToString();
                    }
                    // User id and password are taken only as a pair. If either is empty, both stay
                    // empty in the result.
                    if (GetPropertyValue(Overrides.DatabaseServerUserId).ToString().Length > 0 && GetPropertyValue(Overrides.DatabaseServerPassword).ToString().Length > 0)
                    {
                        Uid = GetPropertyValue(Overrides.DatabaseServerUserId).ToString();
                        Pwd = GetPropertyValue(Overrides.DatabaseServerPassword).ToString();
                    }
                    // The cast expects Port to be stored as a string. A null Port comes back as
                    // empty text, which gives "Port=" in the result.
                    Port = (string)GetPropertyValue(Overrides.Port);
                    DB = GetPropertyValue(Overrides.ServerDatabaseName).ToString();
                    
                    // For example, address "db1", database "app", user "u", password "p" and port
                    // "3306" yield "Server=db1;Database=app;Uid=u;Pwd=p;Port=3306; pooling=false".
                    ConnectionString = string.Format("Server={0};Database={1};Uid={2};Pwd={3};Port={4}; pooling=false", ServerAddress, DB, Uid, Pwd,Port);
                    cs = new MyConnectionString(DBType, ConnectionString, "MySql.Data.MySqlClient");
                    SetPropertyValue(Overrides.MySQL, cs);
                    break;

                case ("PostgreSQL"):
                    
                    if (GetPropertyValue(Overrides.DatabaseServerAddress).ToString().Length > 0)
                    {
                        ServerAddress = GetPropertyValue(Overrides.DatabaseServerAddress).ToString();
                    }
                    if (GetPropertyValue(Overrides.DatabaseServerUserId).ToString().Length > 0 && GetPropertyValue(Overrides.DatabaseServerPassword).ToString().Length > 0)
                    {
                        Uid = GetPropertyValue(Overrides.DatabaseServerUserId).ToString();
                        Pwd = GetPropertyValue(Overrides.DatabaseServerPassword).ToString();
                    }
                    Port = (string)GetPropertyValue(Overrides.Port);
                    DB = GetPropertyValue(Overrides.ServerDatabaseName).ToString();

                    ConnectionString = string.Format("Server={0};Database={1};User Id={2};Password={3};Port={4}; Pooling=false", ServerAddress, DB, Uid, Pwd, Port);
                    // PostgreSQL uses the same fields but different key names, and its provider
                    // name is left empty.
                    cs = new MyConnectionString(DBType, ConnectionString, string.Empty);
                    SetPropertyValue(Overrides.PostgreSQL, cs);
                    break;
            }
        }

        /// <summary>
        /// Decrypts with the same Key and IV that Save used. A file written with other values fails
        /// during decryption or deserialization.
        /// </summary>
        private static void Load(string FileName)
        {
            FileStream fStream = File.Open(FileName, FileMode.Open, FileAccess.Read);
            BinaryFormatter Desrializer = new BinaryFormatter();
            // The binder limits which types BinaryFormatter may create from the file.
            Desrializer.Binder = new SettingsBinder();
            AesManaged aesManaged = new AesManaged();

            // Create a CryptoStream using the FileStream     
            // and the passed key and initialization vector (IV).    
            CryptoStream cStream = new CryptoStream(fStream,
                aesManaged.CreateDecryptor(Key, IV),
                CryptoStreamMode.Read);
            
            try
            {
                // If the file's root object is not this dictionary type, the as cast gives null.
                _Settings = (Desrializer.Deserialize(cStream)) as Dictionary<string, object>;
            }
            finally
            {
                cStream.Close();
                fStream.Close();
            }
            // Mirrors every loaded value into configuration, as SetPropertyValue would do for each
            // stored option.
            foreach (KeyValuePair<string, object> cpPair in _Settings)
            {
                SetConfigPropertyValue(cpPair.Key, cpPair.Value);
            }
        }

        // Restricts deserialization of the settings file to the types it is expected to hold.
        private sealed class SettingsBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type without throwing, then rejects anything IsAllowed refuses, so an
            /// unexpected type stops deserialization before any instance of it is made.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (!IsAllowed(type))
                    throw new SerializationException("Unexpected type in settings file: " + typeName);
                return type;
            }

            /// <summary>
            /// Allows MyConnectionString, plus core-library primitives, string, object, decimal and
            /// DateTime. It also allows arrays of allowed elements and System.Collections.Generic
            /// types whose type arguments are all allowed. For example, Dictionary&lt;string,
            /// object&gt; and the KeyValuePair array it stores both pass through this recursion.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type == null) return false;
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (type == typeof(MyConnectionString)) return true;
                // Any other type outside the core library is refused, even one in this namespace.
                if (type.Assembly != typeof(object).Assembly) return false;
                if (type.IsPrimitive || type == typeof(string) || type == typeof(object) || type == typeof(decimal) || type == typeof(DateTime)) return true;
                if (!type.IsGenericType || type.Namespace != "System.Collections.Generic") return false;
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument)) return false;
                }
                return true;
            }
        }
    }
}
