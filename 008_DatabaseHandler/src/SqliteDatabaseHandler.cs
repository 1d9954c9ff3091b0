/*
 * Reads a local SQLite catalogue of devices, data containers, packages, features, access levels
 * and device parameters, and turns query results into DataTables, dictionaries, strings or flags.
 * One shared instance, reached through Instance, holds a single SQLiteConnection.
 * ValidateDatabaseConnection must run first to open that connection from the database file under
 * ResourcePath, and Dispose closes it and drops the instance. Most queries bind their values as
 * parameters, while the two feature-listing methods splice the device id and an escaped protocol
 * into format strings from AppQuestHandler and share ExecuteFeatureQuery to shape the rows. The
 * private Feature overloads back the device-property and firmware-update lookups, and the second
 * overload runs its query only after the first reports the feature present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using Utility;

namespace DatabaseHandler
{
    /// <summary>
    /// Sealed with a private constructor, so Instance is the only way to get an object. Every query
    /// method uses the one connection held in _connection, and each closes its reader before
    /// returning.
    /// </summary>
    public sealed class SqliteDatabaseHandler : DatabaseHandlerBase, IDisposable, ISqliteDatabaseHandler
    {
        /// <summary>
        /// File name appended to ResourcePath. The file must already exist, because
        /// ValidateDatabaseConnection throws instead of creating it.
        /// </summary>
        private const string DATABASE = "database.db3";

        /// <summary>
        /// Backing field for Instance. Dispose resets it to null, so the next access builds a fresh
        /// handler that has no connection.
        /// </summary>
        private static SqliteDatabaseHandler _instance;
        /// <summary>
        /// Null until ValidateDatabaseConnection assigns it. Every query method and Dispose read
        /// it.
        /// </summary>
        private SQLiteConnection _connection;

        private SqliteDatabaseHandler()
        {
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static SqliteDatabaseHandler Instance
        {
            // Creates the handler lazily on first access. A newly created handler has no
            // connection until ValidateDatabaseConnection is called on it.
            get { return _instance ?? (_instance = new SqliteDatabaseHandler()); }
        }

        /// <summary>
        /// Validates the database connection.
        /// </summary>
        public void ValidateDatabaseConnection()
        {
            // Plain string concatenation, so ResourcePath must end in a directory separator for
            // the path to point at database.db3 inside that folder.
            string databaseFilePath = ResourcePath + DATABASE;

            // A missing file ends the call with FileNotFoundException carrying the full path,
            // before any connection is opened or assigned.
            if (!File.Exists(databaseFilePath))
            {
                throw new FileNotFoundException(Strings.ResourceText09, databaseFilePath);
            }

            // Builds a connection string naming the file, SQLite format version 3 and Read
            // Only=False, so the database is opened writable.
            string connectionString = string.Format(CultureInfo.InvariantCulture, "Data Source={0};version=3;Read Only=False", databaseFilePath, DBPASS);
            
            // The connection returned by the base-class helper becomes the one every later query
            // uses.
            _connection = OpenDbConnection(connectionString);
        }

        /// <summary>
        /// Gets the device identifier and datacontainer file.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="version">The version.</param>
        /// <param name="protocol">The protocol.</param>
        /// <returns></returns>
        public DataTable GetDeviceIdAndDataContainerFile(string deviceName, string version, string protocol)
        {
            // Base-class check on the shared connection, done before any command is built.
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.ID, dc.FILE_DATA, v.ID VALUE_ID ");
            sb.Append("FROM DEVICE d ");
            // The inner joins keep a device only when it has a data container with at least one
            // value that has at least one value field. A device lacking any of these yields an
            // empty table.
            sb.Append("INNER JOIN DATACONTAINER dc ON dc.DEVICE_ID = d.ID ");
            sb.Append("INNER JOIN VALUE v ON v.DATACONTAINER_ID = dc.ID ");
            sb.Append("INNER JOIN VALUEFIELD vf ON vf.VALUE_ID = v.ID ");
            sb.Append("WHERE d.NAME = @DeviceName ");
            sb.Append("AND d.VERSION = @version ");
            sb.Append("AND d.PROTOCOL = @Protocol");

            // Name, version and protocol are bound as parameters, so their text never becomes part
            // of the SQL. Parameters are matched by name, so adding them in a different order than
            // the SQL uses is fine.
            var cmd = new SQLiteCommand(sb.ToString(), _connection);
            cmd.Parameters.Add("@DeviceName", DbType.String);
            cmd.Parameters.Add("@Protocol", DbType.String);
            cmd.Parameters.Add("@version", DbType.String);

            cmd.Parameters["@DeviceName"].Value = deviceName;
            cmd.Parameters["@Protocol"].Value = protocol;
            cmd.Parameters["@version"].Value = version;

            // The result has at most one row, holding the device ID, the container file as text,
            // and VALUE_ID.
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("dataContainer", typeof(string));
            dt.Columns.Add("VALUE_ID", typeof(int));

            dt.Locale = CultureInfo.InvariantCulture;

            var reader = cmd.ExecuteReader();

            // Only the first matching row is read. The query has no ORDER BY, so when several
            // containers, values or value fields match, SQLite decides which one comes first.
            if (reader.Read())
            {
                int deviceID = Convert.ToInt32(reader["ID"], CultureInfo.InvariantCulture);
                // FILE_DATA must be a blob: the cast throws InvalidCastException on NULL or text.
                // ASCII decoding turns any byte above 127 into '?'.
                string containerFile = Encoding.ASCII.GetString((byte[])reader["FILE_DATA"]);

                // A NULL VALUE_ID is stored as DBNull in the int column instead of being
                // converted.
                if (reader["VALUE_ID"] == DBNull.Value)
                {
                    dt.Rows.Add(deviceID, containerFile, DBNull.Value);
                }
                else
                {
                    dt.Rows.Add(deviceID, containerFile, reader["VALUE_ID"]);
                }
            }

            reader.Close();

            return dt;
        }
   
        /// <summary>
        /// Gets the feature scripts and access.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <returns></returns>
        public DataTable GetFeatureScriptsAndAccess(string featureName, byte featureVersion)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();

            // Walks from access-level assignments through the feature script to the script itself.
            // A script linked to several access levels therefore appears once per level.
            sb.Append("SELECT s.NAME, s.OVERRIDE, alfs.ACCESSLEVEL_ID, al.NAME AS LEVELNAME ");
            sb.Append("FROM ACCESSLEVELFEATURESCRIPT alfs ");
            sb.Append("INNER JOIN ACCESSLEVEL al ON al.ID = alfs.ACCESSLEVEL_ID ");
            sb.Append("INNER JOIN FEATURESCRIPT fs ON fs.ID = alfs.FEATURESCRIPT_ID ");
            sb.Append("INNER JOIN SCRIPT s ON s.ID = fs.SCRIPT_ID ");
            // Both name and version must match, so an unknown feature or an unlisted version gives
            // an empty table.
            sb.Append("WHERE fs.FEATURE_NAME = @FeatureName AND fs.FEATURE_VERSION = @FeatureVersion ");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@FeatureVersion", DbType.String);
            cmd.Parameters.Add("@FeatureName", DbType.String);

            cmd.Parameters["@FeatureVersion"].Value = featureVersion;
            cmd.Parameters["@FeatureName"].Value = featureName;

            var dt = new DataTable();
            // FEATURE_NAME is not read from the query. Rows.Add fills it from the featureName
            // argument, so every row repeats the requested name.
            dt.Columns.Add(new DataColumn("FEATURE_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("OVERRIDE", typeof(int)));

            var reader = cmd.ExecuteReader();

            // One result row per joined row. OVERRIDE must convert to int, or Rows.Add throws.
            while (reader.Read())
            {
                dt.Rows.Add(featureName, reader["NAME"], reader["OVERRIDE"]);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Gets the device properties.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="supportsTraceability">if set to <c>true</c> [supports traceability].</param>
        /// <param name="supportsOemReadoutProtection">if set to <c>true</c> [supports oem readout protection].</param>
        /// <param name="supportsFirmwareUpdate">if set to <c>true</c> [supports firmware update].</param>
        public void GetDeviceProperties(int deviceId, out bool supportsTraceability, out bool supportsOemReadoutProtection, out bool supportsFirmwareUpdate)
        {
            // Three separate queries, one per flag. Each flag is true only when the
            // engineering-features view has a row for this device and feature with a positive
            // DEVICE_ID.
            supportsTraceability = this.Feature(deviceId, Features.TRACEABILITY);
            supportsFirmwareUpdate = this.Feature(deviceId, Features.FIRMWARE_UPDATE);
            supportsOemReadoutProtection = this.Feature(deviceId, Features.READOUT_PROTECTION);
        }
        
        /// <summary>
        /// Gets the firmware update access level.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="firmwareUpdateLevelId">The firmware update level identifier.</param>
        /// <param name="firmwareUpdatePassword">The firmware update password.</param>
        /// <returns></returns>
        public bool GetFirmwareUpdateAccessLevel(int deviceId, out int firmwareUpdateLevelId, out string firmwareUpdatePassword)
        {
            // True only when the feature is present and the access view yields both a level and a
            // password that are non-null. In every other case the out values keep their defaults
            // of 1 and an empty string.
            return this.Feature(deviceId, Features.FIRMWARE_UPDATE, out firmwareUpdateLevelId, out firmwareUpdatePassword);
        }

        /// <summary>
        /// Gets the features for device engineering.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="protocol">The protocol.</param>
        /// <returns></returns>
        public DataTable GetFeaturesForDeviceEngineering(int deviceId, string protocol)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT NAME, ");
            sb.Append("ENABLE ");
            // string.Format receives deviceId as argument 0 and the escaped protocol as argument
            // 1. A protocol a'b is spliced in as a''b, which SQLite reads back as a'b inside a
            // single-quoted literal. A null protocol renders as empty text.
            sb.Append(string.Format(AppQuestHandler.AVAILABLE_FEATURES_FOR_DEVICE, deviceId, EscapeSqlLiteral(protocol)));

            // The combined SQL must produce the six columns that ExecuteFeatureQuery reads by
            // name, or reading the first row throws.
            return ExecuteFeatureQuery(sb.ToString(), _connection);
        }

        /// <summary>
        /// Gets the features for device expert.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="protocol">The protocol.</param>
        /// <returns></returns>
        public DataTable GetFeaturesForDeviceExpert(int deviceId, string protocol)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT NAME, ");
            sb.Append("ENABLE ");
            // Same steps as the engineering list, but the fragment comes from the expert
            // command-script constant, with the same two arguments.
            sb.Append(string.Format(AppQuestHandler.AVAILABLE_COMMANDSCRIPTS_FOR_DEVICE_EXPERT, deviceId, EscapeSqlLiteral(protocol)));

            return ExecuteFeatureQuery(sb.ToString(), _connection);
        }

        /// <summary>
        /// Gets the type of the feature by features.
        /// </summary>
        /// <returns></returns>
        public DataTable GetFeatureTypeByFeatures()
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();

            // No filter, so every FEATURE row is returned.
            sb.Append("SELECT ACTION_GROUP, NEW_FEATURE, ACTION FROM FEATURE ");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);
            var reader = cmd.ExecuteReader();
            var dt = new DataTable();

            // The table's column order is ACTION_GROUP, ACTION, NEW_FEATURE, which differs from
            // the SELECT order. Rows.Add below passes values positionally in this table order.
            // ACTION must convert to int.
            dt.Columns.Add(new DataColumn("ACTION_GROUP", typeof(string)));
            dt.Columns.Add(new DataColumn("ACTION", typeof(int)));
            dt.Columns.Add(new DataColumn("NEW_FEATURE", typeof(string)));

            while (reader.Read())
            {
                dt.Rows.Add(reader["ACTION_GROUP"], reader["ACTION"], reader["NEW_FEATURE"]);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Gets the diagnostics file for device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public string GetDiagnosticsFileForDevice(int deviceId)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            
            sb.Append("SELECT D.DIAGNOSTIC_EXE ");
            sb.Append("FROM DEVICE D ");
            // SQLite identifiers ignore case, so the alias D and the lower-case d name the same
            // table.
            sb.Append("WHERE d.ID = @deviceID");

            SQLiteCommand cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@deviceID", DbType.Int16);
            cmd.Parameters["@deviceID"].Value = deviceId;

            var reader = cmd.ExecuteReader();
            // Stays null when no device has this id.
            string diagnosticsFile = null;
            if (reader.Read())
            {
                // The blob is decoded as UTF-8 text. A NULL DIAGNOSTIC_EXE makes the cast throw
                // InvalidCastException.
                diagnosticsFile = Encoding.UTF8.GetString((byte[])reader["DIAGNOSTIC_EXE"]);
            }

            reader.Close();

            return diagnosticsFile;
        }

        /// <summary>
        /// Gets the supported drivers.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public DataTable GetSupportedDrivers(ApplicationProfile profile)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            DataTable dt;
            // DISTINCT covers the whole selected row. A device linked through two data containers
            // to the same package therefore appears once, while the same device in two packages
            // gives two rows. DATE comes from CURRENT_TIMESTAMP, so it is the time of the query,
            // not a stored value.
            sb.Append("SELECT   DISTINCT d.ID, d.NAME, d.PROTOCOL, d.VERSION, CURRENT_TIMESTAMP DATE, d.SOURCE, d.SOURCE_VERSION, p.PACKAGE_NAME, p.DISPLAY_NAME, p.ID PACKAGE_ID ");
            sb.Append("FROM DEVICE d ");
            sb.Append(" INNER JOIN DATACONTAINER dc on dc.DEVICE_ID = d.ID ");
            sb.Append(" INNER JOIN PACKAGE p on p.ID = dc.PACKAGE_ID ");
            // The constant true condition lets the optional profile filter always begin with AND.
            sb.Append(" where true ");
            
            // Two profiles skip the filter and see devices from every package. Any other profile
            // sees only packages whose APPLICATION_PROFILE equals the enum's integer value; for
            // example, a profile with value 3 keeps rows where that column is 3.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                sb.Append("AND p.APPLICATION_PROFILE= @profile ");
            }

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            // This test must match the one above exactly, because @profile may only be bound when
            // the SQL text contains it.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                cmd.Parameters.Add("@profile", DbType.Int16);
                cmd.Parameters["@profile"].Value = (int)profile;
            }
            
            dt = new DataTable();
            
            // Cells are filled by name below, so the order here only fixes the table's column
            // order.
            dt.Columns.Add(new DataColumn("ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE_VERSION", typeof(long)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("PROTOCOL", typeof(string)));
            dt.Columns.Add(new DataColumn("VERSION", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DISPLAY_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
            
            var reader = cmd.ExecuteReader();

            while(reader.Read())
            {
                DataRow dr = dt.NewRow();
                dr["ID"] = reader["ID"];
                dr["SOURCE_VERSION"] = reader["SOURCE_VERSION"];
                // NULL text columns become the literal NA. ID, SOURCE_VERSION and the package
                // columns are copied as they come, so NULLs there stay DBNull.
                dr["NAME"] = reader["NAME"].Equals(DBNull.Value) ? "NA" : reader["NAME"];
                dr["PROTOCOL"] = reader["PROTOCOL"].Equals(DBNull.Value) ? "NA" : reader["PROTOCOL"];
                dr["VERSION"] = reader["VERSION"].Equals(DBNull.Value) ? "NA" : reader["VERSION"];
                dr["PACKAGE_ID"] = reader["PACKAGE_ID"];
                dr["SOURCE"] = reader["SOURCE"].Equals(DBNull.Value) ? "NA" : reader["SOURCE"];
                // Whatever the reader returns for the timestamp is passed through
                // Convert.ToDateTime before it is stored.
                dr["DATE"] = Convert.ToDateTime(reader["DATE"]);
                dr["PACKAGE_NAME"] = reader["PACKAGE_NAME"];
                dr["DISPLAY_NAME"] = reader["DISPLAY_NAME"];

                dt.Rows.Add(dr);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Gets the supported drivers and its supported features.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public DataTable GetSupportedDriversAndItsSupportedFeatures(ApplicationProfile profile)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            DataTable dt;
            // Selects the same device and package columns as GetSupportedDrivers plus
            // FEATURE_NAME, so a device yields one row per feature linked to its data container.
            sb.Append("SELECT DISTINCT d.ID, d.NAME, d.PROTOCOL, d.VERSION, CURRENT_TIMESTAMP DATE, d.SOURCE, d.SOURCE_VERSION, p.PACKAGE_NAME, p.DISPLAY_NAME, p.ID PACKAGE_ID , fName.FEATURE_NAME ");
            sb.Append("FROM DEVICE d ");
            sb.Append(" INNER JOIN DATACONTAINER dc on dc.DEVICE_ID = d.ID ");
            sb.Append(" INNER JOIN PACKAGE p on p.ID = dc.PACKAGE_ID ");
            // The tool table is joined on its own ID equal to the data container ID.
            sb.Append(" INNER JOIN DATACONTAINERFEATURETOOL ft on ft.ID = dc.ID ");
            // The subquery pools feature names from FEATURE.NEW_FEATURE and COMMANDSCRIPT.NAME.
            // UNION ALL can list a name twice, and DISTINCT in the outer SELECT then folds the
            // duplicate rows into one.
            sb.Append(" INNER JOIN (SELECT f.NEW_FEATURE FEATURE_NAME FROM FEATURE f ");
            sb.Append("             UNION ALL ");
            sb.Append("             SELECT cs.NAME FEATURE_NAME FROM COMMANDSCRIPT cs) fName on fName.FEATURE_NAME = ft.FEATURE_NAME ");
            sb.Append(" where true ");      
     
            // Same profile rule as GetSupportedDrivers: the two named profiles see every package.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                sb.Append("AND p.APPLICATION_PROFILE= @profile ");
            }

            // Sorting by device name and then by feature name keeps each device's features next to
            // each other.
            sb.Append(" order by d.NAME, fName.FEATURE_NAME");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);
            
            // Must match the test above, so that @profile is bound exactly when the SQL contains
            // it.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))                
            {
                cmd.Parameters.Add("@profile", DbType.Int16);
                cmd.Parameters["@profile"].Value = (int)profile;
            }

            dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE_VERSION", typeof(long)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("PROTOCOL", typeof(string)));
            dt.Columns.Add(new DataColumn("VERSION", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DISPLAY_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
            // This added column receives FEATURE_NAME. Apart from that column, the table matches
            // GetSupportedDrivers.
            dt.Columns.Add("FEATURE_NAME", typeof(string));

            var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                DataRow dr = dt.NewRow();
                dr["ID"] = reader["ID"];
                dr["SOURCE_VERSION"] = reader["SOURCE_VERSION"];
                dr["NAME"] = reader["NAME"].Equals(DBNull.Value) ? "NA" : reader["NAME"];
                dr["PROTOCOL"] = reader["PROTOCOL"].Equals(DBNull.Value) ? "NA" : reader["PROTOCOL"];
                dr["VERSION"] = reader["VERSION"].Equals(DBNull.Value) ? "NA" : reader["VERSION"];
                dr["PACKAGE_ID"] = reader["PACKAGE_ID"];
                dr["SOURCE"] = reader["SOURCE"].Equals(DBNull.Value) ? "NA" : reader["SOURCE"];
                dr["DATE"] = Convert.ToDateTime(reader["DATE"]);
                dr["PACKAGE_NAME"] = reader["PACKAGE_NAME"];
                dr["DISPLAY_NAME"] = reader["DISPLAY_NAME"];
                dr["FEATURE_NAME"] = reader["FEATURE_NAME"];

                dt.Rows.Add(dr);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Gets the query result.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public IDbCommand GetQueryResult(string query)
        {
            // The connection is checked here, but the command is not executed.
            CheckDatabaseConnection(_connection);

            // The caller runs the returned command, closes any reader and disposes the command.
            // The query text is used exactly as given, so values must be bound or quoted by the
            // caller.
            return new SQLiteCommand(query, _connection);
        }

        /// <summary>
        /// Gets the supported drivers by protocol.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public DataTable GetSupportedDriversByProtocol(string protocol, ApplicationProfile profile)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            DataTable dt;

            sb.Append("SELECT   DISTINCT d.ID, d.NAME, d.PROTOCOL, d.VERSION, CURRENT_TIMESTAMP DATE, d.SOURCE, d.SOURCE_VERSION, p.PACKAGE_NAME, p.DISPLAY_NAME, p.ID PACKAGE_ID ");
            sb.Append("FROM DEVICE d ");
            sb.Append(" INNER JOIN DATACONTAINER dc on dc.DEVICE_ID = d.ID ");
            sb.Append(" INNER JOIN PACKAGE p on p.ID = dc.PACKAGE_ID ");
            // Protocol is a bound parameter. It must match exactly, because SQLite's default
            // comparison is case-sensitive.
            sb.Append(" WHERE d.PROTOCOL = @protocol ");

            // Same profile rule as GetSupportedDrivers, here combined with the protocol condition.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                sb.Append("AND p.APPLICATION_PROFILE= @profile ");
            }

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@protocol", DbType.String);
            cmd.Parameters["@protocol"].Value = protocol;
            
            
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                cmd.Parameters.Add("@profile", DbType.Int16);
                cmd.Parameters["@profile"].Value = (int)profile;
            }

            // The result has no DATE column. Callers get only the nine columns below, which are
            // filled by name.
            dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE_VERSION", typeof(long)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("PROTOCOL", typeof(string)));
            dt.Columns.Add(new DataColumn("VERSION", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DISPLAY_NAME", typeof(long)));


            var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                DataRow dr = dt.NewRow();
                dr["ID"] = reader["ID"];
                dr["SOURCE_VERSION"] = reader["SOURCE_VERSION"];
                dr["NAME"] = reader["NAME"].Equals(DBNull.Value) ? "NA" : reader["NAME"];
                dr["PROTOCOL"] = reader["PROTOCOL"].Equals(DBNull.Value) ? "NA" : reader["PROTOCOL"];
                dr["VERSION"] = reader["VERSION"].Equals(DBNull.Value) ? "NA" : reader["VERSION"];
                dr["PACKAGE_ID"] = reader["PACKAGE_ID"];
                dr["SOURCE"] = reader["SOURCE"].Equals(DBNull.Value) ? "NA" : reader["SOURCE"];
                dr["PACKAGE_NAME"] = reader["PACKAGE_NAME"];
                dr["DISPLAY_NAME"] = reader["DISPLAY_NAME"];

                dt.Rows.Add(dr);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Gets the supported drivers and its features by protocol.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public DataTable GetSupportedDriversAndItsFeaturesByProtocol(string protocol, ApplicationProfile profile)
        {
            CheckDatabaseConnection(_connection);

            StringBuilder sb = new StringBuilder();
            DataTable dt;

            // Combines the protocol filter with the feature join of
            // GetSupportedDriversAndItsSupportedFeatures. Rows come back sorted by device name and
            // then feature name, and DISTINCT folds duplicates produced by UNION ALL.
            sb.Append("SELECT DISTINCT d.ID, d.NAME, d.PROTOCOL, d.VERSION, CURRENT_TIMESTAMP DATE, d.SOURCE, d.SOURCE_VERSION, p.PACKAGE_NAME, p.DISPLAY_NAME, p.ID PACKAGE_ID , fName.FEATURE_NAME ");
            sb.Append("FROM DEVICE d ");
            sb.Append(" INNER JOIN DATACONTAINER dc on dc.DEVICE_ID = d.ID ");
            sb.Append(" INNER JOIN PACKAGE p on p.ID = dc.PACKAGE_ID ");
            sb.Append(" INNER JOIN DATACONTAINERFEATURETOOL ft on ft.ID = dc.ID ");
            sb.Append(" INNER JOIN (SELECT f.NEW_FEATURE FEATURE_NAME FROM FEATURE f ");
            sb.Append("             UNION ALL ");
            sb.Append("             SELECT cs.NAME FEATURE_NAME FROM COMMANDSCRIPT cs) fName on fName.FEATURE_NAME = ft.FEATURE_NAME ");
            sb.Append(" WHERE d.PROTOCOL = @protocol ");

            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                sb.Append("AND p.APPLICATION_PROFILE= @profile ");
            }

            sb.Append(" order by d.NAME, fName.FEATURE_NAME");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@protocol", DbType.String);
            cmd.Parameters["@protocol"].Value = protocol;

            // Parameters are bound by name, so @protocol and the optional @profile can be added in
            // either order.
            if (!(profile == ApplicationProfile.WorksDorbelia || profile == ApplicationProfile.WorksVenusPump))
            {
                cmd.Parameters.Add("@profile", DbType.Int16);
                cmd.Parameters["@profile"].Value = (int)profile;
            }

            // Like the other protocol query, this table has no DATE column, but it adds
            // FEATURE_NAME.
            dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE_VERSION", typeof(long)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("PROTOCOL", typeof(string)));
            dt.Columns.Add(new DataColumn("VERSION", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_ID", typeof(long)));
            dt.Columns.Add(new DataColumn("SOURCE", typeof(string)));
            dt.Columns.Add(new DataColumn("PACKAGE_NAME", typeof(long)));
            dt.Columns.Add(new DataColumn("DISPLAY_NAME", typeof(long)));
            dt.Columns.Add("FEATURE_NAME", typeof(string));

            var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                DataRow dr = dt.NewRow();
                dr["ID"] = reader["ID"];
                dr["SOURCE_VERSION"] = reader["SOURCE_VERSION"];
                dr["NAME"] = reader["NAME"].Equals(DBNull.Value) ? "NA" : reader["NAME"];
                dr["PROTOCOL"] = reader["PROTOCOL"].Equals(DBNull.Value) ? "NA" : reader["PROTOCOL"];
                dr["VERSION"] = reader["VERSION"].Equals(DBNull.Value) ? "NA" : reader["VERSION"];
                dr["PACKAGE_ID"] = reader["PACKAGE_ID"];
                dr["SOURCE"] = reader["SOURCE"].Equals(DBNull.Value) ? "NA" : reader["SOURCE"];
                dr["PACKAGE_NAME"] = reader["PACKAGE_NAME"];
                dr["DISPLAY_NAME"] = reader["DISPLAY_NAME"];
                dr["FEATURE_NAME"] = reader["FEATURE_NAME"];

                dt.Rows.Add(dr);
            }

            reader.Close();
            return dt;
        }
        /// <summary>
        /// Gets the access levels for device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public DataTable GetAccessLevelsForDevice(int deviceId)
        {
            // The table is named ACCESSLEVELS, which callers can use to find it inside a DataSet.
            DataTable dt = new DataTable("ACCESSLEVELS");
            StringBuilder sb = new StringBuilder();

            CheckDatabaseConnection(_connection);

            sb.Append("SELECT ");
            // SEQUENCE is returned under the name LEVEL, and rows are sorted by it in ascending
            // order, so the lowest sequence comes first.
            sb.Append("AL.ID, AL.NAME, AL.PASSWORD, AL.SEQUENCE LEVEL ");
            sb.Append("FROM ACCESSLEVEL AL ");
            // Only levels linked to the device through DEVICEACCESSLEVEL appear. An unknown device
            // id gives an empty table.
            sb.Append("INNER JOIN DEVICEACCESSLEVEL DAL ON DAL.ACCESSLEVEL_ID = AL.ID ");
            sb.Append("WHERE DAL.DEVICE_ID = @DeviceId ");
            sb.Append("ORDER BY AL.SEQUENCE");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);
            cmd.Parameters.Add("@DeviceId", DbType.Int16);
            cmd.Parameters["@DeviceId"].Value = deviceId;

            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("LEVEL", typeof(int));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("PASSWORD", typeof(string));

            var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                DataRow rd = dt.NewRow();

                rd["ID"] = reader["ID"];
                rd["LEVEL"] = reader["LEVEL"];
                rd["NAME"] = reader["NAME"];
                // Passwords are copied as stored, and a NULL password stays DBNull.
                rd["PASSWORD"] = reader["PASSWORD"];

                dt.Rows.Add(rd);
            }
            reader.Close();

            return dt;
        }
        
        /// <summary>
        /// Gets the feature parameters.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, string>> GetFeatureParameters(int deviceId)
        {
            StringBuilder sb = new StringBuilder();

            CheckDatabaseConnection(_connection);

            Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();

            // Each row pairs a parameter type name with one parameter name and its value for the
            // device.
            sb.Append("SELECT DF.NAME, DP.NAME PARAMETER_NAME, DP.VALUE ");
            sb.Append("FROM DEVICEPARAMETER DP ");
            sb.Append("INNER JOIN DEVICEPARAMETERTYPE DF ON DF.ID = DP.DEVICEPARAMETERTYPE_ID ");
            sb.Append("WHERE DP.DEVICE_ID = @deviceID ");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@deviceID", DbType.Int16);
            cmd.Parameters["@deviceID"].Value = deviceId;

            var reader = cmd.ExecuteReader();
            string feature, parameterName, parameterValue;

            while (reader.Read())
            {
                // ToString turns a NULL column into an empty string, so a NULL type name groups
                // under the empty key.
                feature = reader["NAME"].ToString();
                parameterName = reader["PARAMETER_NAME"].ToString();
                parameterValue = reader["VALUE"].ToString();

                // Builds a two-level map. For example, rows (A, p1, 1), (A, p2, 2) and (B, p1, 3)
                // give A holding p1=1 and p2=2, and B holding p1=3.
                if (!result.ContainsKey(feature))
                {
                    result.Add(feature, new Dictionary<string, string>());
                }

                // Dictionary.Add throws ArgumentException when the same parameter name appears
                // twice under one type. The same name under different types is allowed.
                result[feature].Add(parameterName, parameterValue);
            }

            reader.Close();
            return result;
        }

        /// <summary>
        /// Gets the device parameters.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public Dictionary<string, string> GetDeviceParameters(int deviceId)
        {
            StringBuilder sb = new StringBuilder();

            CheckDatabaseConnection(_connection);

            Dictionary<string, string> result = new Dictionary<string, string>();

            sb.Append("SELECT DP.NAME PARAMETER_NAME, DP.VALUE ");
            sb.Append("FROM DEVICEPARAMETER DP ");
            // The join keeps only parameters whose type row exists, even though the type name
            // itself is not selected.
            sb.Append("INNER JOIN DEVICEPARAMETERTYPE DF ON DF.ID = DP.DEVICEPARAMETERTYPE_ID ");
            sb.Append("WHERE DP.DEVICE_ID = @deviceID ");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@deviceID", DbType.Int16);
            cmd.Parameters["@deviceID"].Value = deviceId;

            var reader = cmd.ExecuteReader();
            string name, value;

            while (reader.Read())
            {
                name = reader["PARAMETER_NAME"].ToString();
                // A NULL value becomes an empty string through ToString.
                value = reader["VALUE"].ToString();

                // The type level is flattened away, so a parameter name used under two types makes
                // Add throw ArgumentException.
                result.Add(name, value);
            }

            reader.Close();
            return result;
        }

        /// <summary>
        /// Closes and releases the database connection.
        /// </summary>
        public void Dispose()
        {
            // Requires ValidateDatabaseConnection to have run. While _connection is still null,
            // reading State throws NullReferenceException.
            if (_connection.State != ConnectionState.Closed)
            {
                _connection.Close();
            }

            _connection.Dispose();
            // Clearing the static field lets Instance create a new handler, which needs
            // ValidateDatabaseConnection again before any query.
            _instance = null;
        }
        
        /// <summary>
        /// Checks if the device with provided deviceId is present in database
        /// </summary>
        /// <returns>bool true if device with the provided deviceId is available in database,false otherwise,</returns>
        public bool IsDevicePresent(int deviceId)
        {
            // Uses _connection without the base-class check, so it relies on
            // ValidateDatabaseConnection having opened the connection.
            bool result = false;
            
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT d.ENABLE FROM DEVICE d where d.ID = @deviceID");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@deviceID", DbType.Int16);
            cmd.Parameters["@deviceID"].Value = deviceId;

            var reader = cmd.ExecuteReader();

            // The loop keeps the result of the last row read. A device row whose ENABLE is NULL
            // counts as absent, just like a missing row.
            while (reader.Read())
            {
                result = reader["ENABLE"].Equals(DBNull.Value) == false;
            }

            reader.Close();
            return result;
        }

        /// <summary>
        /// Gets the device identifier by device name
        /// </summary>
        /// <returns>deviceId if the device is available in database,-1 otherwise,</returns>
        public int GetDeviceIdByName(string deviceName)
        {
            int deviceId = -1;
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ID FROM DEVICE where NAME = @Name");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            // Bound as AnsiString, so the name is never spliced into the SQL. It must match a
            // stored name exactly.
            cmd.Parameters.Add("@Name", DbType.AnsiString);

            cmd.Parameters["@Name"].Value = deviceName;

            var reader = cmd.ExecuteReader();

            // When several devices share the name, only the first row is used. When none match,
            // the result stays -1.
            if (reader.Read())
            {
                if (!reader["ID"].Equals(DBNull.Value))
                {
                    deviceId = Convert.ToInt32(reader["ID"]);
                }
            }

            reader.Close();
            return deviceId;
        }
        /// <summary>
        /// Gets the device information by Device Id
        /// </summary>
        /// <param name="deviceId">Device Id</param>
        /// <returns>DatabaseDeviceInfo</returns>
        public DatabaseDeviceInfo GetDeviceInformationByDeviceId(int deviceId)
        {
            // Returned even when no row matches, so callers get an object whose Name, Version and
            // Protocol were never assigned, rather than null.
            DatabaseDeviceInfo databaseDevice = new DatabaseDeviceInfo();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ID, NAME, VERSION, PROTOCOL FROM DEVICE where ID = @deviceID");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);

            cmd.Parameters.Add("@deviceID", DbType.Int16);

            cmd.Parameters["@deviceID"].Value = deviceId;

            var reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                if (!reader["ID"].Equals(DBNull.Value))
                {
                    // NULL columns become empty strings through DBNull.ToString.
                    databaseDevice.Name = reader["NAME"].ToString();
                    databaseDevice.Version = reader["VERSION"].ToString();
                    databaseDevice.Protocol = reader["PROTOCOL"].ToString();
                }
            }

            reader.Close();

            return databaseDevice;
        }

        /// <summary>
        /// Doubles each single quote, which is how a quote is written inside a quoted SQL literal;
        /// for example, a'b becomes a''b. A null value passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Shared by the two feature-list methods. It runs already formatted SQL without parameters
        /// and copies six named columns per row.
        /// </summary>
        private static DataTable ExecuteFeatureQuery(string commandText, SQLiteConnection connection)
        {
            CheckDatabaseConnection(connection);

            var cmd = new SQLiteCommand(commandText, connection);
            var reader = cmd.ExecuteReader();
            var dt = new DataTable();

            dt.Columns.Add(new DataColumn("FEATURE_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("VERSION", typeof(int)));
            dt.Columns.Add(new DataColumn("DEVICE_ID", typeof(int)));
            dt.Columns.Add(new DataColumn("ACCESSLEVEL_ID", typeof(int)));
            dt.Columns.Add(new DataColumn("COMMANDNAME", typeof(string)));
            // The catalogue holds no id extension for a feature, so this column stays empty.
            dt.Columns.Add(new DataColumn("FEATURE_ID_EXTENSION", typeof(int)));

            while (reader.Read())
            {
                // VERSION, DEVICE_ID and ACCESSLEVEL_ID must convert to int, or Rows.Add throws.
                dt.Rows.Add(reader["FEATURE_NAME"], reader["NAME"], reader["VERSION"], reader["DEVICE_ID"], reader["ACCESSLEVEL_ID"], reader["COMMANDNAME"]);
            }

            reader.Close();
            return dt;
        }

        /// <summary>
        /// Tells whether the engineering-features view lists this feature for the device. The
        /// device id and feature name are both bound as parameters.
        /// </summary>
        private bool Feature(int deviceId, string feature)
        {
            bool result = false;
            StringBuilder sb = new StringBuilder();

            // SQLite takes arguments in FROM only on virtual tables, so the catalogue holds this
            // and FIRMWARE_UPDATE_ACCESS as views, filtered by the same parameters.
            sb.Append("SELECT DEVICE_ID, FEATURE_NAME FROM FEATURES_FOR_DEVICE_ENGINEERING WHERE DEVICE_ID = @DeviceId ");
            sb.Append("AND FEATURE_NAME = @FeatureName ");

            var cmd = new SQLiteCommand(sb.ToString(), _connection);
            cmd.Parameters.Add("@DeviceId", DbType.Int16);
            cmd.Parameters.Add("@FeatureName", DbType.String);
            cmd.Parameters["@DeviceId"].Value = deviceId;
            cmd.Parameters["@FeatureName"].Value = feature;

            var reader = cmd.ExecuteReader();

            // Only the first row is checked. A true result needs DEVICE_ID above zero, so a device
            // id of 0 or less reads as false even when a row exists.
            if (reader.Read())
            {
                result = Convert.ToInt32(reader["DEVICE_ID"]) > 0;
            }

            reader.Close();

            return result;
        }

        /// <summary>
        /// Extends the plain presence check with the access level and password for the feature. The
        /// defaults of 1 and an empty string are what callers receive on any false result.
        /// </summary>
        private bool Feature(int deviceId, string feature, out int levelId, out string password)
        {
            levelId = 1;
            password = string.Empty;
            bool defaultValue = Feature(deviceId, feature);

            // When the feature is absent, the access query is skipped entirely.
            if (!defaultValue)
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            SQLiteCommand cmd;
            bool intended = false;

            sb.Append("SELECT ACCESSLEVEL_ID, PASSWORD FROM FIRMWARE_UPDATE_ACCESS WHERE DEVICE_ID = @DeviceId AND FEATURE_NAME = @FeatureName ");
            cmd = new SQLiteCommand(sb.ToString(), _connection);
            cmd.Parameters.Add("@DeviceId", DbType.Int16);
            cmd.Parameters["@DeviceId"].Value = deviceId;
            cmd.Parameters.Add("@FeatureName", DbType.String);
            cmd.Parameters["@FeatureName"].Value = feature;

            var reader = cmd.ExecuteReader();

            // DBNull.Value is one shared object, so the reference comparison detects NULL. Both
            // columns must be non-null for a true result, and only the first row counts.
            if (reader.Read() && reader["ACCESSLEVEL_ID"] != DBNull.Value && reader["PASSWORD"] != DBNull.Value)
            {
                levelId = Convert.ToInt32(reader["ACCESSLEVEL_ID"]);
                intended = true;
                password = reader["PASSWORD"].ToString();
            }

            reader.Close();

            return intended;
        }
    }
}
