using System;
using System.Collections;

namespace Rennoria.Web.UI.WebControls
{
	/// <summary>
	/// The header rows of the TimelinePro view, top to bottom, one Timescale value each. It is
	/// kept in view state, so it must stay serializable.
	/// </summary>
	[Serializable]
	public class TimelineProHeaderRowCollection : CollectionBase
	{
		public Timescale this[int index]
		{
			get { return (Timescale)List[index]; }
		}

		public int Add(Timescale timescale)
		{
			return List.Add(timescale);
		}
	}
}
