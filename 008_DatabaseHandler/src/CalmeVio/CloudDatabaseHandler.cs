/*
 * Stores fixture types, and the obsolete luminaire types, in a local SQLite file and reads them
 * back. The base class decides which file is used, creates it, and opens the connection. Each save
 * opens a connection through ConnectToDatabase, calls ClearTableData on the target table, inserts
 * one row per item and then closes. Each read selects every row and maps its columns back by name.
 * The two overrides supply the table definitions, which the base class runs only when it creates a
 * new file.
 */
namespace DatabaseHandler.CalmeVio {
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    public class CloudDatabaseHandler : CloudDatabaseHandlerBase, ICloudDatabaseHandler {
        /// <summary>
        /// Name of the luminaire table. Its columns are created from the next three constants in
        /// that order. INSERT_INTO_DB lists no columns, so it depends on that order.
        /// </summary>
        private const string TABLE_NAME_CPP = "Luminaire";
        private const string LUMINAIRE_COLUMN_NAME = "Name";
        private const string LUMINAIRE_COLUMN_VERSION = "Version";
        private const string LUMINAIRE_COLUMN_TIMESTAMP = "Timestamp";
        /// <summary>
        /// The constants below are both the column names in CreateDatabaseSchemeComponentCloud and
        /// the keys GetFixtureTypes reads by. The schema is built only when the file is new, so a
        /// renamed column does not reach an existing file.
        /// </summary>
        private const string TABLE_NAME = "FixtureType";
        private const string COMMERCIAL_NAME = "commercialName";
        private const string MIN_LUMEN_OUTPUT = "minLumenOutput";
        private const string MAX_LUMEN_OUTPUT = "maxLumenOutput";
        private const string NOMINAL_POWER = "nominalPower";
        private const string NOMINAL_LANRALIN = "nominalLanralin";
        private const string VARIANT = "variant";
        private const string VERSION = "version";
        private const string OEM_CUSTOM_DATA_1 = "oemCustomData1";
        private const string OEM_CUSTOM_DATA_2 = "oemCustomData2";
        private const string OEM_CUSTOM_DATA_3 = "oemCustomData3";
        private const string UID_12_NC = "uid12Nc";

        [Obsolete]
        public void SaveLuminaireTypes(List<LuminaireType> luminaires) {
            var connection = ConnectToDatabase();
            ClearTableData(connection, TABLE_NAME_CPP);
            foreach (var luminaire in luminaires) {
                // The values are only escaped here. INSERT_INTO_DB adds the quotes and fills the
                // third column with CURRENT_TIMESTAMP. A null field escapes to null, which
                // string.Format writes as nothing, so the row stores ''.
                var command = string.Format(INSERT_INTO_DB, TABLE_NAME_CPP, EscapeSqlText(luminaire.IdLuminaire12Nc), EscapeSqlText(luminaire.LuminaireVersion));
                ExecuteCommandQuery(connection, command);
            }
            connection.Close();
        }

        [Obsolete]
        public List<LuminaireType> GetLuminaireTypes() {
            var result = new List<LuminaireType>();
            var query = string.Format(SELECT_ALL_FROM_DB, TABLE_NAME_CPP);
            var connection = ConnectToDatabase();
            var reader = ExecuteCommandRead(connection, query);
            // CreateDate comes back from the timestamp that SQLite wrote at insert time.
            while (reader.Read()) {
                var luminaireType = new LuminaireType {
                    IdLuminaire12Nc = (string)reader[LUMINAIRE_COLUMN_NAME],
                    LuminaireVersion = (string)reader[LUMINAIRE_COLUMN_VERSION],
                    CreateDate = (DateTime)reader[LUMINAIRE_COLUMN_TIMESTAMP]
                };
                result.Add(luminaireType);
            }
            connection.Close();
            return result;
        }

        protected override bool CreateDatabaseSchemeCpp(SQLiteConnection connection) {
            // Builds the three-column luminaire table. The base class calls this only while it
            // sets up a newly created file.
            var commandQuery = string.Format(CREATE_TABLE_SQL_LITE_QUERY, TABLE_NAME_CPP, LUMINAIRE_COLUMN_NAME, LUMINAIRE_COLUMN_VERSION, LUMINAIRE_COLUMN_TIMESTAMP);
            return ExecuteCommandQuery(connection, commandQuery) > -1;
        }

        public CloudDatabaseHandler(DatabaseEnvironment environment) : base(environment) { }

        public void SaveFixtureTypes(List<FixtureType> fixtures) {
            var connection = ConnectToDatabase();
            ClearTableData(connection, TABLE_NAME);
            foreach (var fixture in fixtures) {
                // Text fields go through ToSqlText, which adds its own quotes. Integer fields are
                // interpolated bare. FixtureTypeId is not stored, and SQLite fills the uuid column
                // through AUTOINCREMENT.
                var command = $"INSERT INTO {TABLE_NAME} ( " +
                              $"{COMMERCIAL_NAME}, " +
                              $"{MIN_LUMEN_OUTPUT}, " +
                              $"{MAX_LUMEN_OUTPUT}, " +
                              $"{NOMINAL_POWER}, " +
                              $"{NOMINAL_LANRALIN}, " +
                              $"{VARIANT}, " +
                              $"{VERSION}, " +
                              $"{OEM_CUSTOM_DATA_1}," +
                              $"{OEM_CUSTOM_DATA_2}," +
                              $"{OEM_CUSTOM_DATA_3}," +
                              $"{UID_12_NC})" +
                              $"VALUES ({ToSqlText(fixture.CommercialName)}, " +
                              $"{fixture.MinLumenOutput}," +
                              $"{fixture.MaxLumenOutput}," +
                              $"{fixture.NominalPower}," +
                              $"{fixture.NominalLanralin}," +
                              $"{fixture.Variant}," +
                              $"{ToSqlText(fixture.Version)}," +
                              $"{ToSqlText(fixture.OemCustomData1)}," +
                              $"{ToSqlText(fixture.OemCustomData2)}," +
                              $"{ToSqlText(fixture.OemCustomData3)}," +
                              $"{ToSqlText(fixture.Uid12Nc)});";
                // DeviceTypes on the object is not written; the column stays empty.
                ExecuteCommandQuery(connection, command);
            }
            connection.Close();
        }

        /// <summary>
        /// Makes an SQL literal. Null becomes the keyword NULL. Otherwise single quotes are doubled
        /// and the result is quoted, so it's becomes 'it''s'.
        /// </summary>
        private static string ToSqlText(string value) {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Unlike ToSqlText, this only doubles single quotes and adds no outer quotes, because
        /// INSERT_INTO_DB supplies them. Null stays null.
        /// </summary>
        private static string EscapeSqlText(string value) {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Integer columns go through Convert.ToInt32 because System.Data.SQLite returns INTEGER
        /// values as 64-bit numbers, which a direct int cast would reject. FixtureTypeId and
        /// DeviceTypes stay unset on the returned objects.
        /// </summary>
        public List<FixtureType> GetFixtureTypes() {
            var result = new List<FixtureType>();
            var query = string.Format(SELECT_ALL_FROM_DB, TABLE_NAME);
            var connection = ConnectToDatabase();
            var reader = ExecuteCommandRead(connection, query);
            while (reader.Read()) {
                var fixtureType = new FixtureType {
                    CommercialName = (string)reader[COMMERCIAL_NAME],
                    MinLumenOutput = Convert.ToInt32(reader[MIN_LUMEN_OUTPUT]),
                    MaxLumenOutput = Convert.ToInt32(reader[MAX_LUMEN_OUTPUT]),
                    NominalPower = Convert.ToInt32(reader[NOMINAL_POWER]),
                    NominalLanralin = Convert.ToInt32(reader[NOMINAL_LANRALIN]),
                    Variant = Convert.ToInt32(reader[VARIANT]),
                    Version = (string)reader[VERSION],
                    OemCustomData1 = (string)reader[OEM_CUSTOM_DATA_1],
                    OemCustomData2 = (string)reader[OEM_CUSTOM_DATA_2],
                    OemCustomData3 = (string)reader[OEM_CUSTOM_DATA_3],
                    Uid12Nc = (string)reader[UID_12_NC]
                };
                result.Add(fixtureType);
            }
            connection.Close();
            return result;
        }

        protected override bool CreateDatabaseSchemeComponentCloud(SQLiteConnection connection) {
            // Every fixture column is NOT NULL except deviceTypes. The uuid key is generated by
            // SQLite and maps to no FixtureType property.
            var query = $"CREATE TABLE IF NOT EXISTS {TABLE_NAME} (" +
                        $"'uuid' INTEGER PRIMARY KEY AUTOINCREMENT UNIQUE," +
                        $"'{COMMERCIAL_NAME}' TEXT NOT NULL," +
                        $"'{MIN_LUMEN_OUTPUT}' INTEGER NOT NULL," +
                        $"'{MAX_LUMEN_OUTPUT}' INTEGER NOT NULL," +
                        $"'{NOMINAL_POWER}' INTEGER NOT NULL," +
                        $"'{NOMINAL_LANRALIN}' INTEGER NOT NULL," +
                        $"'{VARIANT}' INTEGER NOT NULL," +
                        $"'{VERSION}' TEXT NOT NULL," +
                        $"'{OEM_CUSTOM_DATA_1}' TEXT NOT NULL," +
                        $"'{OEM_CUSTOM_DATA_2}' TEXT NOT NULL," +
                        $"'{OEM_CUSTOM_DATA_3}' TEXT NOT NULL," +
                        $"'{UID_12_NC}' TEXT NOT NULL," +
                        $"'deviceTypes' TEXT);";
            return ExecuteCommandQuery(connection, query) > -1;
        }
    }
}
