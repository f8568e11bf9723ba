/*
 * Walks every non-type element visible in a 3D view, triangulates its geometry and writes scene
 * XML to a TextWriter, plus mesh files under the export path. The public ExportMeshes stores the
 * view, settings, material database and UID counter, writes a gray default material, then iterates
 * the elements. For a lighting fixture instance it first opens the family document to convert its
 * light source. Loose meshes and solids go into one combined mesh, and each GeometryInstance
 * symbol gets its own mesh file, which is reused by symbol id unless the view's section box is
 * enabled. Materials are written once per Revit material id. Every XML element takes its id from
 * the shared counter, so the order of writes decides the ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.IO;
using Torratro.Revit.IndigoExporter.Commands;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter
{
	/// <summary>
	/// Holds the state of one export run. Its private methods use tw, m_doc and the counter, so
	/// they only work after the public ExportMeshes has assigned them.
	/// </summary>
	public class MeshExporter
	{
		/// <summary>
		/// Caches converted materials by Revit material id, so each material's XML is written once
		/// per export. It is replaced by a new dictionary at each ExportMeshes call.
		/// </summary>
		Dictionary<ElementId, RevigoMaterial> m_scene_materials;
		/// <summary>
		/// Suffix for instance mesh files and names, for example RevitMesh_0.igmesh and then
		/// RevitMesh_1.igmesh. It is not reset between ExportMeshes calls on the same object.
		/// </summary>
		int current_object_num = 0;
		MaterialConverter m_mat_converter;
		NewExport.UIDCounter m_uid_counter;
        Databases.MaterialDatabase m_material_database;
		Databases.RevigoRenderSettingsV2 m_settings;
		NewExport.GrassScatter m_grass_scatter = new NewExport.GrassScatter();
		/// <summary>
		/// Set to false when the view has an enabled section box, and nothing sets it back to true.
		/// </summary>
		bool exportInstances = true;
		string m_exportPath = "";

		/// <summary>
		/// Topography surfaces use the element named by their material parameter if that id
		/// resolves to an element. Otherwise the category's material is used, and null is returned
		/// when there is none. Null later maps to the default material in ExportRevigoMaterial.
		/// </summary>
		private ElementId TryGetDefaultMaterialId(Element e, Document doc)
		{
			if (e.GetType().Name == "TopographySurface")
			{
				TopographySurface topoSurf = e as TopographySurface;

				Parameter materialParam = topoSurf.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
				if (materialParam != null)
				{
					ElementId id = materialParam.AsElementId();

					Element material_element = doc.get_Element(id);
					if(material_element != null)
						return id;
				}
			}
			

			if(e.Category != null && e.Category.Material != null)
				return e.Category.Material.Id;
			else
				return null;
		}

		RevigoMaterial m_default_mat;
		/// <summary>
		/// Must run before any geometry is processed, because ExportRevigoMaterial returns
		/// m_default_mat for null ids and for ids that are not materials.
		/// </summary>
		private void exportDefaultMaterials()
		{
			RevigoMatteMaterial default_mat = new RevigoMatteMaterial("Default Material");
			default_mat.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter();
			default_mat.Color = new IndigoMath.Vec3f(0.8f, 0.8f, 0.8f);
			tw.Write(default_mat.GetIndigoXML(ref m_uid_counter));
			m_default_mat = default_mat;
		}

		/// <summary>
		/// Fields are assigned first, then the default material is written, then the elements are
		/// walked. The document comes from the active UI document, and the element collector pairs
		/// it with the view's id.
		/// </summary>
		public void ExportMeshes(View3D selectedView, string exportPath, TextWriter _tw, Databases.MaterialDatabase material_database, Databases.RevigoRenderSettingsV2 settings, ref NewExport.UIDCounter uidCounter)
		{
			m_mat_converter = new MaterialConverter();
			m_uid_counter = uidCounter;
			m_material_database = material_database;
			m_settings = settings;
			m_selectedView = selectedView;
			m_exportPath = exportPath;

			m_doc = RenderCommand.CommandData.Application.ActiveUIDocument.Document;

			// The grass scatter settings are applied before any material is converted, because
			// ExportRevigoMaterial consults them.
			m_grass_scatter.Density = (uint)m_settings.grassScatterDensity;
			m_grass_scatter.ViewCulling = m_settings.grassScatterCulling;
			m_grass_scatter.AddMaterialNamesToScatterOn(m_settings.grassScatterMaterials);

			m_scene_materials = new Dictionary<ElementId, RevigoMaterial>();

			tw = _tw;

			exportDefaultMaterials();
			ExportMeshes();
		}

		private void printParameters(ParameterMap ps, string tabs = "")
		{
			foreach (Autodesk.Revit.DB.Parameter p in ps)
			{
				string valueString = "";
				switch (p.StorageType)
				{
					case Autodesk.Revit.DB.StorageType.Double: valueString = "Double: " + p.AsDouble().ToString(); break;
					case Autodesk.Revit.DB.StorageType.ElementId:
						{
              valueString = "ElementId: " + p.AsElementId().ToString();

							Element e = m_doc.get_Element(p.AsElementId());
							if(e != null)
							{
								tw.WriteLine(e.Name);
								printParameters(e.ParametersMap, tabs + "\t");
							}

							break;
						}
					case Autodesk.Revit.DB.StorageType.Integer: valueString = "Integer: " + p.AsInteger().ToString(); break;
					case Autodesk.Revit.DB.StorageType.None: valueString = "None: " + p.AsString(); break;
					case Autodesk.Revit.DB.StorageType.String: valueString = "String: " + p.AsString(); break;
					default: break;
				}

				tw.WriteLine(tabs + "Parametername: " + ((InternalDefinition)p.Definition).BuiltInParameter + " - " + valueString);
			}
		}

		TextWriter tw;
		private Document m_doc;
        private View3D m_selectedView;
		private BoundingBoxXYZ section;

		private void ExportMeshes()
		{
			// Limits the walk to elements that are visible in the view and are not element types.
			FilteredElementCollector els = new FilteredElementCollector(m_doc, m_selectedView.Id);
			els.WhereElementIsNotElementType();
			FilteredElementIterator it = els.GetElementIterator();

			string meshName = "RevitMesh";
			// The export path is concatenated directly, so it must already end in a directory
			// separator.
			string meshFilename = m_exportPath + "RevitMesh.igmesh";

			section = m_selectedView.SectionBox;
			if (section != null && section.Enabled)
				exportInstances = false;

			// Maps a symbol id to its already written instance mesh. It is shared by every
			// recursion level so that repeated instances reuse one file.
			Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh> indigo_mesh_for_geom = new Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh>();
			try
			{

				RevigoMeshExport.ManagedIndigoMesh iMesh = new RevigoMeshExport.ManagedIndigoMesh(meshFilename, meshName);
				// The combined mesh takes one id and its model takes the next. The model's
				// identity transform fits top-level geometry, which is passed with the identity
				// transform.
				iMesh.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter().Value;

				NewExport.IndigoModel iModel = new NewExport.IndigoModel(iMesh, Transform.Identity, null);
				iModel.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter();


				// View-specific options, so the geometry matches what the view shows, with
				// non-visible objects left out.
				Options options = RenderCommand.CommandData.Application.Application.Create.NewGeometryOptions();
        options.View = m_selectedView;
				options.IncludeNonVisibleObjects = false;
				options.ComputeReferences = true;

				while (it.MoveNext())
				{
					RevigoUtils.HandleUIEvents();

					Element e = it.Current;

					// Element types carry no placed geometry of their own.
					if (e is FamilySymbol)
						continue;

					{
						//Default Light-Settings Override
						// IndigoLightSource from Family Symbol
						if ((e is FamilyInstance) && RevigoUtils.IsCategoryOfBuiltInType(e.Category, BuiltInCategory.OST_LightingFixtures))
						{
							FamilyInstance inst = e as FamilyInstance;
							if (inst.Symbol != null)
							{
								FamilySymbol fs = inst.Symbol;
								// EditFamily opens the family as a separate document in order to
								// read its LightFamily. It is closed without saving (false) and
								// disposed after the conversion.
								Document fsDoc = fs.Document.EditFamily(fs.Family);

								Autodesk.Revit.DB.Lighting.LightFamily lightF = Autodesk.Revit.DB.Lighting.LightFamily.GetLightFamily(fsDoc);

								NewExport.RevitLightProperties revit_light_props = new NewExport.RevitLightProperties(fs);

								// The light's world transform is the instance transform multiplied
								// by the light source transform inside the family. Its name is the
								// symbol name followed by the counter's current value, for example
								// "Lamp" and 42 give "Lamp42".
								NewExport.IndigoLightConverter.ConvertLightSource(revit_light_props, tw, ref m_uid_counter, inst.GetTransform() * lightF.GetLightSourceTransform(), fs.Name + m_uid_counter.GetCurrentCounter());


								lightF.Dispose();

								fsDoc.Close(false);
								fsDoc.Dispose();
							}
						}
						// Fixtures fall through to this line too, so their own geometry is
						// exported as well as the light.
						GeometryElement geo = e.get_Geometry(options);
						processGeometryObjectArray(geo, e.Category, iMesh, m_exportPath, tw, indigo_mesh_for_geom, TryGetDefaultMaterialId(e, m_doc), Transform.Identity);
					}
				}

				// The combined mesh and its model are written only when at least one triangle was
				// added. A write failure, like any other exception from the walk, is rethrown as
				// an ErrorMessageException carrying the message, source and stack trace.
				if (iModel.mesh.triangleCount() > 0)
				{
					try
					{
						iModel.mesh.writeToFile();
						iModel.mesh.writeMeshXMLElement(tw);
						iModel.writeObjectXMLElement(tw);
					}
					catch (Exception)
					{
						throw;
					}
				}
			}
			catch (Exception ex)
			{
				throw new ErrorMessageException("Fatal error while exporting meshes: " + ex.Message + ex.Source + ex.StackTrace);
			}
		}


		/// <summary>
		/// returns null for invalid id
		/// </summary>
		/// <param name="revit_material_id"></param>
		/// <returns></returns>
		private RevigoMaterial ExportRevigoMaterial(ElementId revit_material_id)
		{

			// A null id, or an id that doesn't resolve to a Material, yields the default material
			// rather than null.
			if (revit_material_id == null)
				return m_default_mat;

			Element elem = m_doc.get_Element(revit_material_id);

			Material revit_material = elem as Material;

			if (revit_material != null)
			{

				if (m_scene_materials.ContainsKey(revit_material_id))
					return m_scene_materials[revit_material_id]; //This material was exported yet

				//check if material is in mat db

				RevigoMaterial revigo_mat;
				// A database entry matched by material name takes priority over converting the
				// Revit material. Either way the result gets a fresh id from the counter before
				// its XML is written.
				if (m_material_database.Database.TryGetValue(revit_material.Name, out revigo_mat))
				{
					revigo_mat.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter();
				}
				else
				{
					revigo_mat = m_mat_converter.ConvertMaterial(revit_material);
					revigo_mat.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter();
				}

				// The scatter XML is written only once, before the first material that uses it.
				// Every later matching material just takes the same scatter object.
				if (m_grass_scatter.ShouldScatter(revit_material.Name))
				{
					if (!m_grass_scatter.ScatterExported())
						tw.WriteLine(m_grass_scatter.CreateGrassScatterXml(ref m_uid_counter));
					revigo_mat.Scatter = m_grass_scatter.GetScatter();
				}

				tw.Write(revigo_mat.GetIndigoXML(ref m_uid_counter));

				// Cached only after its XML is written, so later lookups of this id write nothing.
				m_scene_materials.Add(revit_material_id, revigo_mat);

				return revigo_mat;
			}
			else
				return m_default_mat;
		}

		/// <summary>
		/// Recursive. A null imesh means the symbol's mesh was already written, and the geometry is
		/// walked only to reach nested instances. parent_to_world accumulates the transforms of the
		/// enclosing instances, and vertices are stored in the coordinates of the mesh being
		/// filled.
		/// </summary>
		private void processGeometryObjectArray(GeometryElement geo, Category parentCategory, RevigoMeshExport.ManagedIndigoMesh imesh, string exportPath, TextWriter tw, Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh> indigo_mesh_for_geom, ElementId default_mesh_material_id, Transform parent_to_world)
		{
			if (geo == null ||
				geo.Objects == null ||
				indigo_mesh_for_geom == null)
				return;

			// The whole geometry element must be Visible. Child objects are skipped only when they
			// are NotVisible, so other visibility values pass.
			if (((Autodesk.Revit.DB.GeometryObject)geo).Visibility != Autodesk.Revit.DB.Visibility.Visible)
				return;

			if (geo != null)
			{
				foreach (GeometryObject gObj in geo.Objects)
				{
					if (gObj == null)
						continue;
					
					if (gObj.Visibility == Autodesk.Revit.DB.Visibility.NotVisible)
						continue;

					if (gObj.GetType().Name == "GeometryInstance")
					{
						GeometryInstance gIns = gObj as GeometryInstance;

						if (gIns.Transform != null && gIns.Symbol != null)
						{

							// Composes the enclosing transform with this instance's transform. For
							// an instance inside an instance this gives outer times inner.
							Transform final_local_to_parent = parent_to_world.Multiply(gIns.Transform);

							RevigoMeshExport.ManagedIndigoMesh instanceMesh = null;

							// See if we are generating mesh instances
							if (exportInstances && indigo_mesh_for_geom.ContainsKey(gIns.Symbol.Id))
							{
								instanceMesh = indigo_mesh_for_geom[gIns.Symbol.Id];

								GeometryElement symbolGeo = gIns.SymbolGeometry;
								if (symbolGeo != null)
								{
									processGeometryObjectArray(symbolGeo, gIns.Symbol.Category, null, exportPath, tw, indigo_mesh_for_geom, default_mesh_material_id, final_local_to_parent);
								}
							}
							else // Need to generate new mesh for instance
							{
								// Empty instances, for example windows, may turn up here

								GeometryElement symbolGeo = gIns.SymbolGeometry;
								if (symbolGeo != null)
								{
									// The file name and mesh name share the same number, and the
									// number is incremented right after they are created.
									instanceMesh = new RevigoMeshExport.ManagedIndigoMesh(exportPath + "RevitMesh_" + current_object_num.ToString() + ".igmesh", "RevitMesh_" + current_object_num.ToString());
									instanceMesh.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter().Value;
									current_object_num++;

									// Fills the new mesh with the symbol geometry. Nested
									// instances found there are written as separate objects.
									processGeometryObjectArray(symbolGeo, gIns.Symbol.Category, instanceMesh, exportPath, tw, indigo_mesh_for_geom, default_mesh_material_id, final_local_to_parent); //recursive


									// Only meshes with triangles are written, and they are
									// remembered for reuse only in instance mode. If writing
									// fails, the mesh is dropped and the instance is recorded as
									// empty below.
									if (instanceMesh.triangleCount() > 0)
									{
										try
										{
											instanceMesh.writeToFile();
											instanceMesh.writeMeshXMLElement(tw);

											// Store mesh instance to memory if we are performing instance export
											if (exportInstances)
												indigo_mesh_for_geom.Add(gIns.Symbol.Id, instanceMesh);
										}
										catch (Exception)
										{
											instanceMesh = null;
										}
									}
								}
							}

							// Each placement becomes its own object: it references the shared mesh
							// and carries the composed transform.
							if (instanceMesh != null && instanceMesh.triangleCount() > 0)
							{
								NewExport.IndigoModel iInstanceModel = new NewExport.IndigoModel(instanceMesh, final_local_to_parent, "Object");
								iInstanceModel.UniqueID = m_uid_counter.GetCurrentUIDAndIncrementCounter();
								// Has to be at least one mesh to be instanced.
								tw.WriteLine("\t<!-- Instance: " + gIns.Symbol.Name + " -->");
								iInstanceModel.writeObjectXMLElement(tw);
							}
							else
								tw.WriteLine("\t<!--  Empty mesh Instance: " + gIns.Symbol.Name + " -->");
						}

					}
					else if (imesh != null)
					{
						// A mesh's own material id is used when it is valid; otherwise the
						// element's default material id is used.
						if (gObj.GetType().Name == "Mesh")
						{
							Mesh mesh = gObj as Mesh;
							ElementId material_id;
							if(mesh.MaterialElementId != null && mesh.MaterialElementId != ElementId.InvalidElementId)
								material_id = mesh.MaterialElementId;
							else
								material_id = default_mesh_material_id;

							RevigoMaterial r_Material = ExportRevigoMaterial(material_id);

                            //Export Parameter like "LightMesh" must be used
                            if (RevigoUtils.IsCategoryOfBuiltInType(parentCategory, BuiltInCategory.OST_LightingFixtures) &&
                                (material_id == ElementId.InvalidElementId || 
                                    material_id == null || r_Material.Name == "Default Light Source"))
														continue;

							// Returns this material's index within the mesh, which every triangle
							// added here uses.
							int matIndex = imesh.addUsedMaterial(r_Material.UniqueID.Value);


							// Nine doubles per triangle: three vertices with x, y and z each,
							// converted from feet to meters. For example, 2 triangles need 18
							// doubles, and the second triangle starts at index 9.
							double[] doubles = new double[mesh.NumTriangles * 9];

							for (uint i = 0; i < mesh.NumTriangles; i++)
							{
								MeshTriangle mTri = mesh.get_Triangle((int)i);

								doubles[i * 9 + 0] = mTri.get_Vertex(0).X * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 1] = mTri.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 2] = mTri.get_Vertex(0).Z * RevigoConstants.FeetToMeters;

								doubles[i * 9 + 3] = mTri.get_Vertex(1).X * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 4] = mTri.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 5] = mTri.get_Vertex(1).Z * RevigoConstants.FeetToMeters;

								doubles[i * 9 + 6] = mTri.get_Vertex(2).X * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 7] = mTri.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
								doubles[i * 9 + 8] = mTri.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
							}

							// A plain mesh has no UV data, so it passes an empty array and a count
							// of 0.
							imesh.addTris(new double[0], 0, doubles, (uint)mesh.NumTriangles, (uint)matIndex);


						}

						// Each solid face is triangulated separately, so each face can carry its
						// own material.
						if (gObj.GetType().Name == "Solid")
						{
							Solid solid = gObj as Solid;

							foreach (Face f in solid.Faces)
							{

								if ((f as Autodesk.Revit.DB.GeometryObject).Visibility == Autodesk.Revit.DB.Visibility.NotVisible)
									continue;

								Mesh mesh = f.Triangulate();

								if (mesh == null || (mesh as Autodesk.Revit.DB.GeometryObject).Visibility == Autodesk.Revit.DB.Visibility.NotVisible)
									continue;

								ElementId material_id = f.MaterialElementId;

								//check whether material_id is valid
								RevigoMaterial r_Material = ExportRevigoMaterial(material_id);

								//Export Parameter like "LightMesh" must be used
								if ((RevigoUtils.IsCategoryOfBuiltInType(parentCategory, BuiltInCategory.OST_LightingFixtures) && 
									(material_id == ElementId.InvalidElementId || material_id == null ||
									 r_Material.Name == "Default Light Source")))
									continue;

								int matIndex = imesh.addUsedMaterial(r_Material.UniqueID.Value);

								// Five doubles per edge point: x, y and z in meters, then u and v
								// on the face. A point shared by two edges of a loop appears once
								// for each edge.
								List<double> face_uvs_list = new List<double>(); // contains xyz and uv pairs

								int num_face_uv_vertices = 0;
								foreach (EdgeArray edgeA in f.EdgeLoops)
								{
									foreach (Edge edge in edgeA)
									{
										IList<Autodesk.Revit.DB.UV> uvPts = edge.TessellateOnFace(f);
										IList<XYZ> xyzPts = edge.Tessellate();

										// Should always be true
										if (uvPts.Count == xyzPts.Count)
										{
											for (int i = 0; i < xyzPts.Count; i++)
											{
												face_uvs_list.Add(xyzPts[i].X * RevigoConstants.FeetToMeters);
												face_uvs_list.Add(xyzPts[i].Y * RevigoConstants.FeetToMeters);
												face_uvs_list.Add(xyzPts[i].Z * RevigoConstants.FeetToMeters);
												face_uvs_list.Add(uvPts[i].U);
												face_uvs_list.Add(uvPts[i].V);
												num_face_uv_vertices++;
											}
										}
									}
								}



								double[] doubles = new double[mesh.NumTriangles * 9];

								for (uint i_t = 0; i_t < mesh.NumTriangles; i_t++)
								{
									MeshTriangle mTri = mesh.get_Triangle((int)i_t);

									doubles[i_t * 9 + 0] = mTri.get_Vertex(0).X * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 1] = mTri.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 2] = mTri.get_Vertex(0).Z * RevigoConstants.FeetToMeters;

									doubles[i_t * 9 + 3] = mTri.get_Vertex(1).X * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 4] = mTri.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 5] = mTri.get_Vertex(1).Z * RevigoConstants.FeetToMeters;

									doubles[i_t * 9 + 6] = mTri.get_Vertex(2).X * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 7] = mTri.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
									doubles[i_t * 9 + 8] = mTri.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
								}

								// Faces that triangulate to no triangles add nothing to the mesh.
								if (doubles.Length > 0)
								{
									double[] face_uvs_as_array = face_uvs_list.ToArray();
									imesh.addTris(face_uvs_as_array, (uint)num_face_uv_vertices, doubles, (uint)mesh.NumTriangles, (uint)matIndex);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 
		/// 
		/// <mesh>
		///	 <name>lightdisc_mesh</name>
		///	 <normal_smoothing>false</normal_smoothing>
		///	 <scale>1</scale>
		///	 <external>
		///		<path>light_source_disc.igmesh</path>
		///	 </external>
		///   </mesh>
		///  </meshes>	
		/// </summary>
		private void ExportDefaultLightMeshes()
		{
			tw.WriteLine("\t<mesh>");
			tw.WriteLine("\t\t<name>internal_light_mesh_sphere</name>");
			tw.WriteLine("\t\t<normal_smoothing>false</normal_smoothing>");
			tw.WriteLine("\t\t<scale>1</scale>");
			tw.WriteLine("\t\t<external><path>sphere.igmesh</path></external>");
			tw.WriteLine("\t</mesh>");

			tw.WriteLine("\t<mesh>");
			tw.WriteLine("\t\t<name>internal_light_mesh_disc</name>");
			tw.WriteLine("\t\t<normal_smoothing>false</normal_smoothing>");
			tw.WriteLine("\t\t<scale>1</scale>");
			tw.WriteLine("\t\t<external><path>disc.igmesh</path></external>");
			tw.WriteLine("\t</mesh>");
		}

		
	}
}
