// Stand-in for the Revit API (RevitAPI.dll): the attributes the add-in classes carry.
using System;

namespace Autodesk.Revit.Attributes
{
	public enum RegenerationOption { Manual, Automatic }
	public enum TransactionMode { Automatic, Manual, ReadOnly }

	[AttributeUsage(AttributeTargets.Class)]
	public class RegenerationAttribute : Attribute
	{
		public RegenerationAttribute(RegenerationOption option) { Option = option; }
		public RegenerationOption Option { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TransactionAttribute : Attribute
	{
		public TransactionAttribute(TransactionMode mode) { Mode = mode; }
		public TransactionMode Mode { get; private set; }
	}
}
