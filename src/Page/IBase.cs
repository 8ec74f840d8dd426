using System.Drawing;

namespace PPLC_Designer.Page
{
	/// <summary>
	/// What the page board and an element's UControl know of a screen element.
	/// </summary>
	public interface IBase
	{
		/// <summary>
		/// Place and size in display dots.
		/// </summary>
		Point cLocation{get;set;}
		Size cSize{get;set;}
		/// <summary>
		/// Colour of the element's lit dots.
		/// </summary>
		Color cColor{get;}
		string cName{get;}
		UControl cObject{get;}
		bool cSizable{get;}
		void ShowProperty();
		void ShowControl();
	}
}
