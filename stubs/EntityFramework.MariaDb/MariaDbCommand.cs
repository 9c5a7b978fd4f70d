// Stand-in for an Entity Framework 6 provider for MariaDB/MySQL (none is served here); hands the wire protocol to MySqlConnector.
//
// MariaDbCommand wraps the MySqlCommand that runs the rewritten SQL; its reader hands values back as the CLR types
// EF expects (COUNT comes back as BIGINT but EF reads Int32).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using MySqlConnector;

namespace EntityFramework.MariaDb
{
    internal sealed class MariaDbCommand : DbCommand, ICloneable
    {
        private readonly MySqlCommand _inner;
        private readonly Type[] _resultTypes;

        public MariaDbCommand(MySqlCommand inner, Type[] resultTypes)
        {
            _inner = inner;
            _resultTypes = resultTypes;
        }

        public override string CommandText { get { return _inner.CommandText; } set { _inner.CommandText = value; } }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return _inner.DesignTimeVisible; } set { _inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return _inner.Connection; } set { _inner.Connection = (MySqlConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return _inner.Transaction; } set { _inner.Transaction = (MySqlTransaction)value; } }

        public override void Cancel() { _inner.Cancel(); }
        public override int ExecuteNonQuery() { return _inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return _inner.ExecuteScalar(); }
        /// <summary>
        /// Unlike the other members, Prepare is not passed on to the wrapped MySqlCommand, so
        /// calling it prepares nothing on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new MariaDbDataReader(_inner.ExecuteReader(behavior), _resultTypes);
        }

        public object Clone() { return new MariaDbCommand(_inner.Clone(), _resultTypes); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }

    internal sealed class MariaDbDataReader : DbDataReader
    {
        private readonly DbDataReader _inner;
        private Type[] _types;

        public MariaDbDataReader(DbDataReader inner, Type[] types)
        {
            _inner = inner;
            _types = types;
        }

        private Type Expected(int i) { return _types != null && i < _types.Length ? _types[i] : null; }

        public override object GetValue(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            return Convert(value, Expected(ordinal));
        }

        internal static object Convert(object value, Type type)
        {
            if (type == null || value == null || value is DBNull || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private T Get<T>(int ordinal) { return (T)Convert(_inner.GetValue(ordinal), typeof(T)); }

        public override bool GetBoolean(int ordinal) { return Get<bool>(ordinal); }
        public override byte GetByte(int ordinal) { return Get<byte>(ordinal); }
        public override char GetChar(int ordinal) { return Get<char>(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return Get<DateTime>(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Get<decimal>(ordinal); }
        public override double GetDouble(int ordinal) { return Get<double>(ordinal); }
        public override float GetFloat(int ordinal) { return Get<float>(ordinal); }
        public override Guid GetGuid(int ordinal) { return Get<Guid>(ordinal); }
        public override short GetInt16(int ordinal) { return Get<short>(ordinal); }
        public override int GetInt32(int ordinal) { return Get<int>(ordinal); }
        public override long GetInt64(int ordinal) { return Get<long>(ordinal); }
        public override string GetString(int ordinal) { return Get<string>(ordinal); }
        public override T GetFieldValue<T>(int ordinal) { return (T)GetValue(ordinal); }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        /// <summary>
        /// Reports the type that EF expects (for example, Int32 for a COUNT), rather than the type
        /// the MySqlConnector reader reports for that column.
        /// </summary>
        public override Type GetFieldType(int ordinal) { return Expected(ordinal) ?? _inner.GetFieldType(ordinal); }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
        public override DataTable GetSchemaTable() { return _inner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }
        public override int Depth { get { return _inner.Depth; } }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return _inner.IsClosed; } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override bool Read() { return _inner.Read(); }
        /// <summary>
        /// Dropping the expected types means every result set after the first comes back in
        /// MySqlConnector's own types, without conversion.
        /// </summary>
        public override bool NextResult() { _types = null; return _inner.NextResult(); }
        public override void Close() { _inner.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
