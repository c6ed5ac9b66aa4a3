/*
 * Marks an entity class with MySQL connection details and keeps two forms in step. The four-part
 * constructor builds ConnectionString from the parts. BuildConnectionString, run on an instance
 * without parts, parses ConnectionString back into them. EntityBase reads this attribute from its
 * concrete type and uses ConnectionString for every context it opens.
 */
using MySql.Data.MySqlClient;

namespace MetaData.Business.Core;

/// <summary>
/// 元数据属性标注 方便自动接入
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MetaDataEntityAttribute : Attribute
{
    /// <summary>
    /// This initializer runs before any constructor body, so 3306 holds unless the four-part
    /// constructor or a named argument sets another port.
    /// </summary>
    public uint Port { get; set; } = 3306;

    public MetaDataEntityAttribute()
    { }

    public MetaDataEntityAttribute(string server,string userid, string password, string database, uint port = 3306)
    {
        Server = server;
        UserID = userid;
        Password = password;
        Database = database;
        Port = port;

        ConnectionString = BuildConnectionString();
    }

    public string Server { get; set; }
    public string UserID { get; set; }
    public string Password { get; set; }
    public string Database { get; set; }

    public string ConnectionString { get; set; }

    /// <summary>
    /// Returns a string only when all four parts are non-empty. Otherwise it fills the parts from
    /// ConnectionString and returns an empty string, leaving ConnectionString unchanged.
    /// </summary>
    internal string BuildConnectionString()
    {
        MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
        if (!string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(UserID) && !string.IsNullOrEmpty(Password)
            && !string.IsNullOrEmpty(Database))
        {
            builder.Server = Server;
            builder.UserID = UserID;
            builder.Password = Password;
            builder.Database = Database;
            builder.Port = Port;
            return builder.ConnectionString;
        }
        else
        {
            builder.ConnectionString = ConnectionString;
            Server = builder.Server;
            UserID = builder.UserID;
            Password = builder.Password;
            Database = builder.Database;
            Port = builder.Port;
            return "";
        }
    }
}
