// Stand-in for the provider classes of the package EntityFramework6.Npgsql (not served by the
// registry here) that EFIntegration's DbConfiguration names: NpgsqlConnectionFactory and
// NpgsqlServices. Connections, commands and parameters are Npgsql's own; this part gives Entity
// Framework 6 the store types (NpgsqlProviderManifest) and turns its command trees into PostgreSQL
// text (NpgsqlSqlGenerator).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Xml;

namespace Npgsql
{
    /// <summary>Creates the connection of a context built from a connection string (or a database name).</summary>
    public class NpgsqlConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new NpgsqlConnection(nameOrConnectionString.Contains("=") ? nameOrConnectionString : "Database=" + nameOrConnectionString);
        }
    }

    public class NpgsqlServices : DbProviderServices
    {
        public static NpgsqlServices Instance { get; } = new NpgsqlServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            command.CommandText = new NpgsqlSqlGenerator(command).Generate(commandTree);
            foreach (KeyValuePair<string, TypeUsage> parameter in commandTree.Parameters)
                command.Parameters.Add(NpgsqlSqlGenerator.CreateParameter(parameter.Key, parameter.Value, DBNull.Value));
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return NpgsqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest();
        }
    }

    /// <summary>The PostgreSQL types that the conceptual primitive types are stored as, and back.</summary>
    internal class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        internal const string Token = "9.5";

        // store type name, primitive kind, facets
        private static readonly string[][] Types =
        {
            new[] { "bool", "Boolean", "" },
            new[] { "int2", "Int16", "" },
            new[] { "int4", "Int32", "" },
            new[] { "int8", "Int64", "" },
            new[] { "float4", "Single", "" },
            new[] { "float8", "Double", "" },
            new[] { "numeric", "Decimal", "<Precision Minimum='1' Maximum='1000' DefaultValue='28' Constant='false'/><Scale Minimum='0' Maximum='1000' DefaultValue='0' Constant='false'/>" },
            new[] { "text", "String", "<MaxLength DefaultValue='1073741823' Constant='true'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/>" },
            new[] { "varchar", "String", "<MaxLength Minimum='1' Maximum='10485760' DefaultValue='10485760' Constant='false'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/>" },
            new[] { "timestamp", "DateTime", "<Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false'/>" },
            new[] { "timestamptz", "DateTimeOffset", "<Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false'/>" },
            new[] { "interval", "Time", "<Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false'/>" },
            new[] { "uuid", "Guid", "" },
            new[] { "bytea", "Binary", "<MaxLength DefaultValue='1073741823' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/>" },
        };

        public NpgsqlProviderManifest() : base(XmlReader.Create(new StringReader(
            "<ProviderManifest Namespace='Npgsql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>" +
            string.Concat(Types.Select(t => $"<Type Name='{t[0]}' PrimitiveTypeKind='{t[1]}'><FacetDescriptions>{t[2]}</FacetDescriptions></Type>")) +
            "</Types><Functions/></ProviderManifest>")))
        {
        }

        internal static string StoreTypeName(PrimitiveTypeKind kind)
        {
            string[] type = Types.FirstOrDefault(t => t[1] == kind.ToString());
            if (type == null) throw new NotSupportedException("No PostgreSQL type for " + kind);
            return type[0];
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveTypeKind kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    int? maxLength = Facet<int>(edmType, "MaxLength");
                    return maxLength.HasValue
                        ? TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, maxLength.Value)
                        : TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["text"], true, false);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["bytea"], false);
                case PrimitiveTypeKind.Decimal:
                    byte? precision = Facet<byte>(edmType, "Precision"), scale = Facet<byte>(edmType, "Scale");
                    return precision.HasValue
                        ? TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"], precision.Value, scale ?? 0)
                        : TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"]);
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset:
                case PrimitiveTypeKind.Time:
                    PrimitiveType store = StoreTypeNameToStorePrimitiveType[StoreTypeName(kind)];
                    byte? timePrecision = Facet<byte>(edmType, "Precision");
                    return kind == PrimitiveTypeKind.DateTime ? TypeUsage.CreateDateTimeTypeUsage(store, timePrecision)
                        : kind == PrimitiveTypeKind.Time ? TypeUsage.CreateTimeTypeUsage(store, timePrecision)
                        : TypeUsage.CreateDateTimeOffsetTypeUsage(store, timePrecision);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[StoreTypeName(kind)]);
            }
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edm = StoreTypeNameToEdmPrimitiveType[storeType.EdmType.Name];
            return edm.PrimitiveTypeKind == PrimitiveTypeKind.String
                ? TypeUsage.CreateStringTypeUsage(edm, true, false)
                : TypeUsage.CreateDefaultTypeUsage(edm);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new System.Data.Entity.Core.ProviderIncompatibleException("No store schema information: " + informationType);
        }

        private static T? Facet<T>(TypeUsage type, string name) where T : struct
        {
            return type.Facets.TryGetValue(name, false, out Facet facet) && facet.Value != null && !facet.IsUnbounded
                ? (T?)(T)facet.Value : null;
        }
    }
}
