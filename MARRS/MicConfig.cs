/*
 * Holds an angle and a spacing, each with a flag; all start zero or false.
 */
namespace MARRS{
	public class MicConfig{
		public double subtendedAngle;

		public double spacing;

		public bool angleFound;

		public bool spacingFound;


		public MicConfig(){
			subtendedAngle = 0;
			spacing = 0;
			angleFound = false;
			spacingFound = false;
		}
	}
}
