using System.Collections.Generic;
using SQLite;

namespace MARRS.Logic
{
    /// <summary>
    /// The saved microphone array presets, one CustomConfigParams row each.
    /// </summary>
    public class PresetDatabase
    {
        private readonly SQLiteConnection _database;

        public PresetDatabase(string path)
        {
            _database = new SQLiteConnection(path, Constants.Flags);
            _database.CreateTable<CustomConfigParams>();
        }

        public List<CustomConfigParams> GetPresets()
        {
            return _database.Table<CustomConfigParams>().ToList();
        }

        /// <summary>
        /// Inserts the preset and sets its Id.
        /// </summary>
        public void SavePreset(CustomConfigParams preset)
        {
            _database.Insert(preset);
        }

        public void DeletePreset(CustomConfigParams preset)
        {
            _database.Delete(preset);
        }
    }
}
