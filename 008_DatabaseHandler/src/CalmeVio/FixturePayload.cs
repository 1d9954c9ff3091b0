/*
 * Holds fixture production data. The constructor starts code and location as empty strings, while
 * FixtureTypeId starts null and ProductionDateTime at DateTime's default.
 */
namespace DatabaseHandler.CalmeVio
{
    using System;

    public class FixturePayload
    {
        public FixturePayload()
        {
            ProductionCode = string.Empty;
            ProductionLocation = string.Empty;
        }

        public string ProductionCode { get; set; }

        public string ProductionLocation { get; set; }

        public DateTime ProductionDateTime { get; set; }

        public string FixtureTypeId { get; set; }
    }
}
