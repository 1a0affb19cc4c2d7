/*
 * Holds the name, connection string and provider name of one database connection as
 * BuildConnectionString creates it. These objects are saved with the other options in the
 * encrypted options file.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MineRex
{
    /// <summary>
    /// BinaryFormatter requires this attribute, and the settings binder names this type as allowed.
    /// </summary>
    [Serializable()]
    class MyConnectionString
    {
        string m_Name;
        string m_ProviderName;
        string m_ConnectionString;

        internal MyConnectionString(string Name, string ConnectionString, string ProviderName)
        {
            m_Name = Name;
            m_ConnectionString = ConnectionString;
            m_ProviderName = ProviderName;
        }

        internal string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal string ProviderName
        {
            get { return m_ProviderName; }
            set { m_ProviderName = value; }

        }

        internal string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }
    }

}
