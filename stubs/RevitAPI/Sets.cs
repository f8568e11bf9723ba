// Stand-in for the Revit API (RevitAPI.dll): the element and category sets the commands receive.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
	public partial class ElementSet : List<Element>
	{
		public void Insert(Element element) { Add(element); }
		public int Size { get { return Count; } }
		public bool IsEmpty { get { return Count == 0; } }
	}

	public partial class CategorySet : List<Category>
	{
	}

	public partial class Element
	{
	}

	public partial class Category
	{
	}
}
