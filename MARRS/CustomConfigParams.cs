/*
 * Maps one row of the sqlite-net "Presets" table to a saved preset: an auto-incremented id, a
 * title and five numeric settings, each stored under an underscore-prefixed column name.
 */
using System;
using SQLite;

namespace MARRS{
	[Table("Presets")]
	public class CustomConfigParams{
		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id { get; set; }

		[Column("_title")]
		public String Title { get; set; }

		[Column("_spacing")]
		public double Spacing { get; set; }

		[Column("_angle")]
		public double MicAngle { get; set; }

		[Column("_pitch")]
		public double Pitch { get; set; }

		[Column("_left_pattern")]
		public double LeftPattern { get; set; }

		[Column("_right_pattern")]
		public double RightPattern { get; set; }

		public CustomConfigParams() { }
	}
}
