/*
 * Wraps one SQLite connection and an optional current transaction, and runs SQL built from
 * formatted strings. TryOpen sets the connection string and tests it by opening and closing once,
 * so callers must call OpenConnection themselves afterwards. BeginTransaction stores a transaction
 * that CreateCommand, ExecuteNonQuery2, ExecuteScalar2, ExecuteReader2 and TableExists bind their
 * commands to. CommitTransaction or RollbackTransaction then disposes that transaction and clears
 * it.
 */
using System.Data;
using System.Data.SQLite;

#region --- SQLite ---

/// <summary>SQLite</summary>
public class Database
{
	private readonly SQLiteConnection connection = new SQLiteConnection();
	private SQLiteTransaction transaction;
	private string lastError;

	public SQLiteConnection Connection	{	get{ return this.connection; }	}
	public string LastError				// last error message
	{	get { return this.lastError; }
		private set { this.lastError = value; }
	}

	/// <summary>
	/// Returns false and keeps the exception message in LastError if setting the string or opening
	/// fails; on success the connection is left closed.
	/// </summary>
	public bool TryOpen(string connectionString)
	{
		try
		{	this.connection.ConnectionString	=	connectionString;
			OpenConnection();
			CloseConnection();
		}
		catch(System.Exception ex)
		{	this.LastError	=	ex.Message;
			return(false);
		}
		return(true);
	}

	public void OpenConnection()
	{
		this.connection.Open();
	}
	public void CloseConnection()
	{
		this.connection.Close();
	}

	public void BeginTransaction()
	{
		this.transaction	=	this.connection.BeginTransaction();
	}
	/// <summary>
	/// Must follow BeginTransaction, since the field is null otherwise; clearing it afterwards
	/// makes later commands run with no transaction.
	/// </summary>
	public void CommitTransaction()
	{
		this.transaction.Commit();
		this.transaction.Dispose();
		this.transaction	=	null;
	}
	public void RollbackTransaction()
	{
		this.transaction.Rollback();
		this.transaction.Dispose();
		this.transaction	=	null;
	}

	public SQLiteCommand CreateCommand(string sql)
	{
		return new SQLiteCommand(sql, this.connection, this.transaction);
	}
	public void ExecuteNonQuery2(string format, params object[] args)
	{
		new SQLiteCommand(string.Format(format, args), this.connection, this.transaction).ExecuteNonQuery();
	}
	public object ExecuteScalar2(string format, params object[] args)
	{
		return new SQLiteCommand(string.Format(format, args), this.connection, this.transaction).ExecuteScalar();
	}
	/// <summary>
	/// A null or DBNull scalar both map to string.Empty, so a query with no row and a NULL column
	/// give the same result.
	/// </summary>
	public string ExecuteString(string format, params object[] args)
	{
		object	result	=	this.ExecuteScalar2(format, args);
		if(result==null || result==System.DBNull.Value)	return string.Empty;
		return result.ToString();
	}
	/// <summary>
	/// The arguments are inserted with string.Format before the query runs; the adapter fills a
	/// DataSet under the table name "t", and that table is returned.
	/// </summary>
	public DataTable ExecuteDataTable(string format, params object[] args)
	{
		string	sql	=	string.Format(format, args);
		using (DataSet ds = new DataSet())
		{
			new SQLiteDataAdapter(sql, this.connection).Fill(ds, "t");
			return ds.Tables["t"];
		}
	}
	public SQLiteDataReader ExecuteReader2(string format, params object[] args)
	{
		return new SQLiteCommand(string.Format(format, args), this.connection, this.transaction).ExecuteReader();
	}
	/// <summary>
	/// The name is passed as a bound parameter; true when at least one sqlite_master row of type
	/// 'table' has that name.
	/// </summary>
	public bool TableExists(string name)
	{
		SQLiteCommand	command	=	this.CreateCommand("select count(type) from sqlite_master where type='table' and name=@name");
		command.Parameters.AddWithValue("@name", name);
		return	System.Convert.ToInt32( command.ExecuteScalar() ) > 0;
	}
}
#endregion
