/*
 * Shared limits, panel sizes and the SQLite settings for the presets database.
 */
using System;
using System.IO;

namespace MARRS
{
    public class Constants
    {
		public const double MAX_ROOM_SIZE = 10;
		public const int MAX_SOURCE_NUM = 32;
		public const int DECIMAL_PLACES = 2;

		public const int PANEL_SIZE_IOS_BIG = 90;
		public const int PANEL_SIZE_IOS_SMALL = 45;
		public const int PANEL_SIZE_DROID_BIG = 45;
		public const int PANEL_SIZE_DROID_SMALL = 45;
		public const int PANEL_SIZE_DEFAULT = 45;

		public const string DatabaseFilename = "Presets.db3";
		/// <summary>
		/// Opens the database read-write, creates the file if it is absent, and uses SQLite's
		/// shared cache.
		/// </summary>
		public const SQLite.SQLiteOpenFlags Flags =
		SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.SharedCache;
		

		/// <summary>
		/// Full path of the database in the local application-data folder of the current platform.
		/// </summary>
		public static string DatabasePath
		{
			get => Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.LocalApplicationData), DatabaseFilename);			
		} 
    }
}
