/*
 * Stores date and time parts in an int array indexed by the six field constants, growing the array
 * as fields are set, and converts to and from System.DateTime through Time; Tools.newCalendar
 * fills one from an int array of one to six values.
 */
using System;

namespace com.zenteza.runtime {
	public class Calendar {
		public const int YEAR = 0;
		public const int MONTH = 1;
		public const int DAY_OF_MONTH = 2;
		public const int HOUR_OF_DAY = 3;
		public const int MINUTE = 4;
		public const int SECOND = 5;

		private int[] fields = new int[0];

		/// <summary>
		/// True for any index below the array length, even for lower fields that were never set,
		/// which read as 0.
		/// </summary>
		public bool IsSet(int field) { return field < fields.Length; }

		public void Set (int field, int fieldValue) {
			if (field >= fields.Length) {
				int[] tmp = new int[field+1];
				for (int i = 0; i < fields.Length; i++) tmp[i] = fields[i];
				fields = tmp;
			}
			fields[field] = fieldValue;
		}
		/// <summary>
		/// Indexes past the end of the array read as -1.
		/// </summary>
		public int Get (int field) { return (field < fields.Length) ? fields[field] : -1; }

		public DateTime Time
		{	get {
				// The array length sets the precision: 6 gives date and time, 3 to 5 give the date
				// alone, and any other length gives MinValue; MONTH is 1-based, as the setter
				// stores DateTime.Month.
				switch (fields.Length) {
					case 6: return new DateTime(Get(YEAR), Get(MONTH), Get(DAY_OF_MONTH),
												Get(HOUR_OF_DAY), Get(MINUTE), Get(SECOND));
					case 3: case 4: case 5: return new DateTime(Get(YEAR), Get(MONTH), Get(DAY_OF_MONTH));
					default: return DateTime.MinValue;
				}
			}
			set {
				Set(YEAR, value.Year);
				Set(MONTH, value.Month); 
				Set(DAY_OF_MONTH, value.Day);
				Set(HOUR_OF_DAY, value.Hour);
				Set(MINUTE, value.Minute);
				Set(SECOND, value.Second);
			}
		}
		public override bool Equals(object obj) {
			if (this == obj) { return true; }
			if (obj == null || obj.GetType() != typeof(Calendar)) { return false; }
			Calendar cal = (Calendar) obj;
			return Get(Calendar.YEAR) == cal.Get(Calendar.YEAR)
                && Get(Calendar.MONTH) == cal.Get(Calendar.MONTH)
                && Get(Calendar.DAY_OF_MONTH) == cal.Get(Calendar.DAY_OF_MONTH)
                && Get(Calendar.HOUR_OF_DAY) == cal.Get(Calendar.HOUR_OF_DAY)
                && Get(Calendar.MINUTE) == cal.Get(Calendar.MINUTE)
                && Get(Calendar.SECOND) == cal.Get(Calendar.SECOND);
		}

		// Indexers
		public int this [int field] 
		{
			get { return Get(field); }
			set { Set(field, value); }
 		}
	}
}
