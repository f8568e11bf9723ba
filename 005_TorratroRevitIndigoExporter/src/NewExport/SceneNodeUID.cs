/*
 * Wraps a uint scene-node identifier, with uint.MaxValue reserved as the invalid value that the
 * parameterless constructor produces. Equality, ordering, hashing and ToString all act on Value,
 * so two separate instances holding the same number compare equal and sort by number.
 */
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	public class SceneNodeUID
	{
		public SceneNodeUID()
		{
			Value = invalidUID().Value;
		}

		public SceneNodeUID(uint v_)
		{
			Value = v_;
		}

		public static SceneNodeUID invalidUID()
		{
			return new SceneNodeUID(uint.MaxValue);
		}

		public uint Value { get; private set; }

		public bool valid()
		{
			return Value != uint.MaxValue;
		}

		/// <summary>
		/// These operators read Value from both operands, so comparing against a null reference
		/// throws NullReferenceException.
		/// </summary>
		public static bool operator ==(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value != b.Value;
		}

		public static bool operator <(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value > b.Value;
		}

		public static bool operator >=(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value >= b.Value;
		}

		public static bool operator <=(SceneNodeUID a, SceneNodeUID b)
		{
			return a.Value <= b.Value;
		}

		public override string ToString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}

		public override int GetHashCode()
		{
			// Values above int.MaxValue wrap to negative hashes; equal values still give equal
			// hashes.
			return (int)Value;
		}

		public override bool Equals(object obj)
		{
			SceneNodeUID other = obj as SceneNodeUID;
			// ReferenceEquals is used because the overloaded == would dereference a null operand.
			if (ReferenceEquals(other, null))
				return false;

			return this == other;
		}
	}
}
