// Stand-in, not ElteNix code: the EF6 provider System.Data.SQLite.EF6 1.0.115.5 expects three things of the old
// native SQLite.Interop build that the managed System.Data.SQLite 2.0.4 does not have. This provider builds the
// manifest with 2.0.4's ParseConnectionString, runs last_rows_affected() as SQLite's changes() and supplies
// CHARINDEX(find, text) for string Contains; everything else is handed to the EF6 provider's own services.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace ElteNix.Stubs
{
    public class SQLiteProviderServicesStandIn : DbProviderServices
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private static readonly Assembly EF6 = typeof(System.Data.SQLite.EF6.SQLiteProviderFactory).Assembly;
        private static readonly Type ManifestType = EF6.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest");
        private static readonly DbProviderServices Inner = (DbProviderServices)EF6.GetType("System.Data.SQLite.EF6.SQLiteProviderServices").GetField("Instance", Hidden).GetValue(null);

        public static readonly SQLiteProviderServicesStandIn Instance = new SQLiteProviderServicesStandIn();

        static SQLiteProviderServicesStandIn()
        {
            SQLiteFunction.RegisterFunction(typeof(CharIndex));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return Inner.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            object manifest = FormatterServices.GetUninitializedObject(ManifestType);
            XmlReader xml = (XmlReader)ManifestType.GetMethod("GetProviderManifest", Hidden).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(Hidden, null, new[] { typeof(XmlReader) }, null).Invoke(manifest, new object[] { xml });
            string token = (string)ManifestType.GetMethod("GetProviderManifestToken", Hidden).Invoke(null, new object[] { manifestToken });
            MethodInfo parse = typeof(SQLiteConnection).GetMethod("ParseConnectionString", Hidden, null, new[] { typeof(string), typeof(bool), typeof(bool), typeof(bool) }, null);
            ManifestType.GetMethod("SetFromOptions", Hidden).Invoke(manifest, new[] { parse.Invoke(null, new object[] { token, false, true, false }) });
            return (DbProviderManifest)manifest;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand command = Inner.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            command.CommandText = command.CommandText.Replace("last_rows_affected()", "changes()");
            return CreateCommandDefinition(command);
        }

        public override object GetService(Type type, object key)
        {
            return Inner.GetService(type, key);
        }
    }

    /// <summary>CHARINDEX(find, text): the 1-based position of find in text, 0 when absent.</summary>
    [SQLiteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class CharIndex : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull)
            {
                return DBNull.Value;
            }
            // Matching is ordinal and so case-sensitive, unlike SQL Server's CHARINDEX, which
            // compares by the collation of its input.
            return (long)(Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.Ordinal) + 1);
        }
    }
}
