// Stand-in for the Revit API (RevitAPI.dll): a document read from a small XML model file and
// saved back to it. Only the members the add-ins and the stand-in Revit call.
using System;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
	public partial class Document
	{
		XDocument model;

		public static Document Open(string pathName)
		{
			var doc = new Document { PathName = pathName, model = XDocument.Load(pathName) };
			doc.Load(doc.model.Root);
			return doc;
		}

		public void Save()
		{
			Store(model.Root);
			model.Save(PathName);
		}

		partial void LoadParts(XElement root);
		partial void StoreParts(XElement root);

		void Load(XElement root)
		{
			Title = (string)root.Attribute("title") ?? "";
			IsFamilyDocument = (bool?)root.Attribute("family") ?? false;
			LoadParts(root);
		}

		void Store(XElement root)
		{
			StoreParts(root);
		}

		public string PathName { get; private set; }
		public string Title { get; private set; }
		public bool IsFamilyDocument { get; private set; }
	}
}
