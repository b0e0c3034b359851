// Stand-in for the SQLite kit plug-in (SQLiteDB, SQLiteQuery, DataTable, DataRow): hands on to Microsoft.Data.Sqlite (connection, key) and its SQLitePCL statements over SQLite3 Multiple Ciphers; only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;
using SQLitePCL;

/// <summary>One database file. Key applies the SQLite3 Multiple Ciphers key (its default cipher) and must come right after Open.</summary>
public class SQLiteDB
{
    SqliteConnection connection;

    /// <summary>The open connection, or null while closed.</summary>
    public SqliteConnection Connection() => connection;

    /// <summary>Opens the file, creating it when missing. Connections are not pooled, so a closed file can be replaced or keyed anew.</summary>
    public void Open(string path)
    {
        var builder = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
        connection = new SqliteConnection(builder.ToString());
        connection.Open();
    }

    public void Key(string key)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "PRAGMA key = '" + key.Replace("'", "''") + "'";
            command.ExecuteNonQuery();
        }
    }

    public void Close()
    {
        if (connection != null)
        {
            connection.Dispose();
            connection = null;
        }
    }
}

/// <summary>
/// One statement. The constructor prepares it (throwing on an SQL error), Bind fills its ? parameters in order,
/// and Step runs it to the next row; only the first statement of the text is used.
/// </summary>
public class SQLiteQuery
{
    public enum FieldType { SQLITE_INTEGER = 1, SQLITE_FLOAT = 2, SQLITE_TEXT = 3, SQLITE_BLOB = 4, SQLITE_NULL = 5 }

    readonly sqlite3 db;
    sqlite3_stmt statement;
    int bound;
    string[] names;

    public SQLiteQuery(SQLiteDB db, string sql)
    {
        this.db = db.Connection().Handle;
        int rc = raw.sqlite3_prepare_v2(this.db, sql, out statement);
        if (rc != raw.SQLITE_OK)
        {
            statement?.Dispose();
            SqliteException.ThrowExceptionForRC(rc, this.db);
        }
    }

    /// <summary>The result's column names.</summary>
    public string[] Names
    {
        get
        {
            if (names == null)
            {
                names = new string[raw.sqlite3_column_count(statement)];
                for (int i = 0; i < names.Length; i++)
                    names[i] = raw.sqlite3_column_name(statement, i).utf8_to_string();
            }
            return names;
        }
    }

    /// <summary>Binds the next ? parameter: null, text, byte[] as a blob, floating numbers as reals, bools, enums and other integers as integers, anything else as its text.</summary>
    public void Bind(object value)
    {
        int index = ++bound;
        int rc;
        switch (value)
        {
            case null: rc = raw.sqlite3_bind_null(statement, index); break;
            case string text: rc = raw.sqlite3_bind_text(statement, index, text); break;
            case byte[] bytes: rc = raw.sqlite3_bind_blob(statement, index, bytes); break;
            case bool flag: rc = raw.sqlite3_bind_int64(statement, index, flag ? 1 : 0); break;
            case float or double or decimal: rc = raw.sqlite3_bind_double(statement, index, Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
            case Enum or sbyte or byte or short or ushort or int or uint or long or ulong:
                rc = raw.sqlite3_bind_int64(statement, index, Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
            default: rc = raw.sqlite3_bind_text(statement, index, Convert.ToString(value, CultureInfo.InvariantCulture)); break;
        }
        if (rc != raw.SQLITE_OK)
            SqliteException.ThrowExceptionForRC(rc, db);
    }

    /// <summary>Runs to the next row: true while there is one.</summary>
    public bool Step()
    {
        int rc = raw.sqlite3_step(statement);
        if (rc == raw.SQLITE_ROW)
            return true;
        if (rc != raw.SQLITE_DONE)
            SqliteException.ThrowExceptionForRC(rc, db);
        return false;
    }

    /// <summary>The storage class of the value in the current row.</summary>
    public FieldType GetFieldType(int index) => (FieldType)raw.sqlite3_column_type(statement, index);

    public int GetInteger(int index) => raw.sqlite3_column_int(statement, index);
    public int GetInteger(string column) => GetInteger(IndexOf(column));
    public double GetDouble(int index) => raw.sqlite3_column_double(statement, index);
    public string GetString(int index) => GetFieldType(index) == FieldType.SQLITE_NULL ? null : raw.sqlite3_column_text(statement, index).utf8_to_string();
    public string GetString(string column) => GetString(IndexOf(column));
    public byte[] GetBlob(int index) => GetFieldType(index) == FieldType.SQLITE_NULL ? null : raw.sqlite3_column_blob(statement, index).ToArray();

    int IndexOf(string column)
    {
        int index = Array.IndexOf(Names, column);
        if (index < 0)
            throw new ArgumentException("No column named " + column, nameof(column));
        return index;
    }

    /// <summary>Finishes the statement.</summary>
    public void Release()
    {
        statement?.Dispose();
        statement = null;
    }
}

/// <summary>Rows read into memory, with the column names of the first row.</summary>
public class DataTable
{
    public List<string> Columns { get; } = new List<string>();
    public List<DataRow> Rows { get; } = new List<DataRow>();

    /// <summary>Adds a row whose values follow the order of Columns.</summary>
    public void AddRow(object[] values)
    {
        var row = new DataRow();
        for (int i = 0; i < values.Length && i < Columns.Count; i++)
            row[Columns[i]] = values[i];
        Rows.Add(row);
    }
}

/// <summary>One row: column name to value (int, double, string, byte[] or null).</summary>
public class DataRow : Dictionary<string, object>
{
}
