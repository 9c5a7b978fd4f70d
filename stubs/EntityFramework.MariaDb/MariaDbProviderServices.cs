// Stand-in for an Entity Framework 6 provider for MariaDB/MySQL (none is served here); hands the wire protocol to MySqlConnector.
//
// Design: EF6's own SQL Server pieces do the model work (provider manifest for token "2008") and turn command trees
// into T-SQL plus parameters; SqlRewriter turns that text into MariaDB SQL; MariaDbCommand runs it on a
// MySqlCommand and hands back a reader that converts each column to the CLR type the command tree promises.
// Registered by configuration: <provider invariantName="MySqlConnector"
//   type="EntityFramework.MariaDb.MariaDbProviderServices, EntityFramework.MariaDb" />
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.SqlServer;
using MySqlConnector;

namespace EntityFramework.MariaDb
{
    public sealed class MariaDbProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySqlConnector";
        private const string ManifestToken = "2008";

        public static readonly MariaDbProviderServices Instance = new MariaDbProviderServices();

        // EF finds the factory and invariant name of a MySqlConnection through <system.data><DbProviderFactories>
        // (verified on Mono 6.8), so no extra dependency resolvers are registered here.
        private MariaDbProviderServices()
        {
        }

        private static DbProviderServices Sql { get { return SqlProviderServices.Instance; } }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return ManifestToken;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return Sql.GetProviderManifest(ManifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var definition = Sql.CreateCommandDefinition(providerManifest, commandTree);
            using (var tsql = definition.CreateCommand())
            {
                var parameters = new List<MySqlParameter>();
                foreach (DbParameter p in tsql.Parameters)
                {
                    parameters.Add(new MySqlParameter
                    {
                        ParameterName = p.ParameterName,
                        Direction = p.Direction,
                        IsNullable = p.IsNullable,
                        Value = p.Value ?? DBNull.Value,
                    });
                }
                string text = tsql.CommandType == CommandType.Text ? SqlRewriter.Rewrite(tsql.CommandText) : tsql.CommandText;
                return new MariaDbCommandDefinition(text, tsql.CommandType, parameters, ResultTypes(commandTree));
            }
        }

        // The CLR types of the result columns, in order, as EF will ask for them (null when unknown).
        private static Type[] ResultTypes(DbCommandTree tree)
        {
            EdmType type = null;
            var query = tree as DbQueryCommandTree;
            if (query != null) type = query.Query.ResultType.EdmType;
            var insert = tree as DbInsertCommandTree;
            if (insert != null && insert.Returning != null) type = insert.Returning.ResultType.EdmType;

            var collection = type as CollectionType;
            if (collection != null) type = collection.TypeUsage.EdmType;
            var row = type as RowType;
            if (row == null) return null;

            var types = new Type[row.Properties.Count];
            for (int i = 0; i < types.Length; i++)
            {
                var primitive = row.Properties[i].TypeUsage.EdmType as PrimitiveType;
                types[i] = primitive == null ? null : primitive.ClrEquivalentType;
            }
            return types;
        }
    }

    internal sealed class MariaDbCommandDefinition : DbCommandDefinition
    {
        private readonly string _text;
        private readonly CommandType _type;
        private readonly List<MySqlParameter> _parameters;
        private readonly Type[] _resultTypes;

        public MariaDbCommandDefinition(string text, CommandType type, List<MySqlParameter> parameters, Type[] resultTypes)
        {
            _text = text;
            _type = type;
            _parameters = parameters;
            _resultTypes = resultTypes;
        }

        public override DbCommand CreateCommand()
        {
            var command = new MySqlCommand(_text) { CommandType = _type };
            foreach (var p in _parameters) command.Parameters.Add(p.Clone());
            return new MariaDbCommand(command, _resultTypes);
        }
    }
}
