/*
 * Writes the model elements of the Indigo scene XML. Each IndigoModel places one mesh, referenced
 * by its geometry UID. The rotation comes from the Revit transform's basis vectors, and the
 * position is the origin converted from feet. The model's emission scales and IES profiles follow,
 * each pointing at a material by UID, nested one level inside the model element.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using RevigoMeshExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>
	/// A named model element: one mesh (the native mesh writer's or an IndigoMesh) placed at a world
	/// transform, with its light features.
	/// </summary>
	class IndigoModel : IHasSceneNodeUID
	{
		/// <summary>
		/// The mesh can be an IndigoMesh or a ManagedIndigoMesh, and the writer handles both.
		/// </summary>
		public IMesh mesh;
		public Transform transform;
		public string name;
		public List<IESProfile> ies_profiles = new List<IESProfile>();
		public List<EmissionScale> emission_scales = new List<EmissionScale>();

		/// <summary>
		/// The name is optional; a null name leaves out the name element.
		/// </summary>
		public IndigoModel(IMesh mesh_, Transform transform_, string name_ = null)
		{
			mesh = mesh_;
			transform = transform_;
			name = name_;
		}

		public SceneNodeUID UniqueID { get; set; }

		public void writeObjectXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "model", 1);
			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
			if (name != null)
				IndigoXMLwriter.writeString(tw, "name", SerialisationUtils.serialiseStringXml(name), 2);
			// Each row gathers one component from the three basis vectors, so BasisX, BasisY and
			// BasisZ become the matrix columns. The doubles are joined using the thread culture,
			// which RenderCommand sets to invariant.
			IndigoXMLwriter.writeString(tw, "rotation", "<matrix>" +
				transform.BasisX.X + " " + transform.BasisY.X + " " + transform.BasisZ.X + " " +
				transform.BasisX.Y + " " + transform.BasisY.Y + " " + transform.BasisZ.Y + " " +
				transform.BasisX.Z + " " + transform.BasisY.Z + " " + transform.BasisZ.Z + "</matrix>", 2);
			// Only the origin is scaled, from Revit's internal feet; the rotation matrix has no
			// unit.
			IndigoXMLwriter.writeString(tw, "pos", (transform.Origin.X * RevigoConstants.FeetToMeters) + " " +
				(transform.Origin.Y * RevigoConstants.FeetToMeters) + " " + (transform.Origin.Z * RevigoConstants.FeetToMeters), 2);
			IndigoXMLwriter.writeScalar(tw, "scale", 1.0f, 2);
			IHasSceneNodeUID node = mesh as IHasSceneNodeUID;
			// IndigoMesh implements IHasSceneNodeUID and takes the first branch. Any other mesh is
			// cast to ManagedIndigoMesh, which throws if it is neither.
			IndigoXMLwriter.writeString(tw, "geometry_uid", node != null ? node.UniqueID.ToString() : ((ManagedIndigoMesh)mesh).UniqueID.ToString(), 2);
			// Emission scales are written before IES profiles, each in list order.
			foreach (EmissionScale emission_scale in emission_scales)
				emission_scale.writeXMLElement(tw);
			foreach (IESProfile ies_profile in ies_profiles)
				ies_profile.writeXMLElement(tw);
			IndigoXMLwriter.writeCloseElement(tw, "model", 1);
			tw.WriteLine();
		}
	}

	/// <summary>Scales the emission of one material to a photometric measure.</summary>
	class EmissionScale
	{
		public enum EmissionScaleMeasures { LuminousFlux, LuminousIntensity }

		public SceneNodeUID MaterialUID;
		public EmissionScaleMeasures Measure;
		public double Value;

		public void writeXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "emission_scale", 2);
			IndigoXMLwriter.writeString(tw, "material_uid", MaterialUID.ToString(), 3);
			// Any measure other than LuminousFlux is written as luminous_intensity.
			IndigoXMLwriter.writeString(tw, "measure", Measure == EmissionScaleMeasures.LuminousFlux ? "luminous_flux" : "luminous_intensity", 3);
			IndigoXMLwriter.writeScalar(tw, "value", Value, 3);
			IndigoXMLwriter.writeCloseElement(tw, "emission_scale", 2);
		}
	}

	/// <summary>An IES light distribution file applied to one emitting material.</summary>
	class IESProfile
	{
		public string Path;
		public SceneNodeUID MaterialUID;

		public IESProfile(string path, SceneNodeUID material_uid)
		{
			Path = path;
			MaterialUID = material_uid;
		}

		public void writeXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "ies_profile", 2);
			IndigoXMLwriter.writeString(tw, "material_uid", MaterialUID.ToString(), 3);
			IndigoXMLwriter.writeString(tw, "path", Path, 3);
			IndigoXMLwriter.writeCloseElement(tw, "ies_profile", 2);
		}
	}
}
