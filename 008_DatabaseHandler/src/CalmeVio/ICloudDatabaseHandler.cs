/*
 * Declares a contract for saving and reading lists of fixture types and a bool-returning cleanup,
 * with the luminaire-type pair marked obsolete.
 */
using System.Collections.Generic;

namespace DatabaseHandler.CalmeVio
{
    public interface ICloudDatabaseHandler
    {
        void SaveFixtureTypes(List<FixtureType> fixtures);
        List<FixtureType> GetFixtureTypes();
        bool CleanUp();

        [System.Obsolete]
        void SaveLuminaireTypes(List<LuminaireType> luminaires);

        [System.Obsolete]
        List<LuminaireType> GetLuminaireTypes();
    }
}
