/*
 * Walks every non-type element visible in a 3D view, turns its geometry into triangle meshes, and
 * writes a scene data file plus one mesh file per exported mesh. The public ExportMeshes stores
 * the view, paths, material database and settings in fields, opens the scene writer, and wraps the
 * walk in a scenedata element. The private ExportMeshes then passes each element's geometry to
 * processGeometryObjectArray. Plain geometry goes into one shared world-space mesh that is written
 * at the end. Each GeometryInstance gets its own mesh file, cached by symbol id when instancing is
 * on, and an object element that carries the instance transform.
 */
using Autodesk.Revit.DB;
using RevigoMeshExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torratro.Revit.IndigoExporter;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Commands;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter
{
	public class MeshExporter
	{
		private Databases.MaterialDatabase m_material_database;
		private NewExport.GrassScatter m_grass_scatter = new NewExport.GrassScatter();
        /// <summary>
        /// Suffix for per-instance mesh file names and mesh names. It starts at 0 and rises by one
        /// for each new instance mesh made by this MeshExporter object.
        /// </summary>
        private int current_object_num = 0;

        private RevigoRenderSettingsV2 settings;

        /// <summary>
        /// Scene file writer. The public ExportMeshes opens it, and every method that writes XML
        /// elements shares it. It is usable only between that open and Close.
        /// </summary>
        TextWriter tw;

		Document doc;

		View3D selectedView;

		/// <summary>
		/// When true, the meshes of GeometryInstance symbols are cached and reused. The private
		/// ExportMeshes clears it when the view's section box is enabled, so each instance then
		/// gets a mesh of its own.
		/// </summary>
		bool exportInstances = true;

		/// <summary>
		/// Prefix joined directly to mesh file names with no separator added, so it must end with a
		/// path separator. For example, "out\" gives "out\RevitMesh.igmesh".
		/// </summary>
		string exportPath = "";

		/// <summary>
		/// Section box of the view. Only its Enabled flag is read here.
		/// </summary>
		BoundingBoxXYZ section;

		/// <summary>
		/// Gets the name of the application- or document-defined material.
		/// </summary>
		/// <param name="e">The Element to determine the appearance for.</param>
		/// <param name="doc">The containing Document.</param>
		/// <returns>
		/// A string with the name of the application- or 
		/// document-defined material. Applications may use this name to 
		/// look up an appearance definition of their own with a matching name,
		/// or may perform other lookups involving this name.
		/// </returns>
		private String TryGetDefaultMaterialName(Element e,
			Document doc)
		{
			// Topography is matched by its exact runtime type name, and its material parameter is
			// resolved to a material element. When the parameter is missing or the id resolves to
			// nothing, the lookup falls through to the category material.
			if (e.GetType().Name == "TopographySurface")
			{
				TopographySurface topo = e as TopographySurface;
				Parameter p = topo.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);

				if (p != null)
				{
					ElementId eid = p.AsElementId();
					Element matElem = doc.get_Element(eid);
					if (matElem != null)
					{
						return matElem.Name;
					}
				}
			}

			// Fallback order is the topography material, then the category's material, then the
			// literal "default", which is also the name that solid faces without a material
			// receive.
			if (e.Category != null && e.Category.Material != null)
			{
				return e.Category.Material.Name;
			}
			return "default";
		}


		/// <summary>
		/// Exports the meshes of all elements visible in the given view and writes the scene data to an igs file.
		/// </summary>
		/// <param name="selectedView_">The view whose elements are exported.</param>
		/// <param name="exportPath_">The directory in which the .igmesh files are written.</param>
		/// <param name="igsPath">Path of the igs file to write.</param>
		/// <param name="m_material_database_">Database of materials.</param>
		/// <param name="settings_">Render settings.</param>
		public void ExportMeshes(View3D selectedView_, string exportPath_, string igsPath, MaterialDatabase m_material_database_, RevigoRenderSettingsV2 settings_)
		{
			// All state is stored in fields before the walk, because the private ExportMeshes and
			// processGeometryObjectArray read the document, view, instancing flag and counter from
			// these fields.
			m_material_database = m_material_database_;
			settings = settings_;

			selectedView = selectedView_;

			exportPath = exportPath_;
			// The document comes from the active UI document, not from the view passed in.
			doc = RenderCommand.CommandData.Application.ActiveUIDocument.Document;

			// StreamWriter creates or overwrites the file at igsPath. Every mesh and object
			// element is written between the scenedata open and close below.
			tw = new System.IO.StreamWriter(igsPath);

			IndigoXMLwriter.writeXmlDeclaration(tw);
			IndigoXMLwriter.writeOpenElement(tw, "scenedata", 0);

			try
			{
				ExportMeshes();

				IndigoXMLwriter.writeCloseElement(tw, "scenedata", 0);
			}
			finally
			{
				tw.Close();
			}
		}


		/// <summary>
		/// Export all meshes in view.
		/// </summary>
		void ExportMeshes()
		{
			// Collecting with the view id limits the elements to those visible in that view, and
			// WhereElementIsNotElementType drops type elements.
			FilteredElementCollector collector = new FilteredElementCollector(doc, selectedView.Id);
			collector.WhereElementIsNotElementType();

			// Create iterator over collector

			FilteredElementIterator Iter = collector.GetElementIterator();

			// Name and file of the shared mesh that gathers all non-instanced geometry; both are
			// passed to the ManagedIndigoMesh constructor. Per-element material names are passed
			// separately to processGeometryObjectArray.
			String default_mesh_material = "RevitMesh";
			String exports_path = exportPath + "RevitMesh.igmesh";

			// With an enabled section box, instancing is turned off: every GeometryInstance is
			// tessellated into its own mesh and is never served from the cache.
			section = selectedView.SectionBox;
			if (section != null && section.Enabled == true)
				exportInstances = false;

			LogFileSingleton.Instance.TextWriter.WriteLine("Exporting Instances: " + exportInstances);

			// Maps a symbol id to its already written mesh. The map lives for one export call
			// only.
			Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh> indigo_mesh_for_geom = new Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh>();

			try
			{
				// Iterate through elements
				RevigoMeshExport.ManagedIndigoMesh im = new RevigoMeshExport.ManagedIndigoMesh(exports_path, default_mesh_material);

				// The shared mesh is placed with the identity transform because top-level element
				// geometry is taken in world space.
				IndigoObject io = new IndigoObject(im, Transform.Identity);

				Options geom_options = RenderCommand.CommandData.Application.Application.Create.NewGeometryOptions();
				// Setting View makes get_Geometry return the geometry as it is shown in this view.
				geom_options.View = selectedView;

				while (Iter.MoveNext())
				{
					// Lets the UI process pending events once per element during a long export.
					RevigoUtils.HandleUIEvents();

					Element e = Iter.Current;
					if (e is FamilySymbol) // FamilySymbol is the type of a FamilyInstance.
						continue; // We are not interested in exporting FamilySymbols themselves, so we skip.

					// Get geometry for this element (in world space)
					GeometryElement geo = e.get_Geometry(geom_options);

					// Convert geometry into a set of 3D triangles and individual materials
					if (geo != null)
					{
						// Each element's top-level objects go into the shared mesh, starting from
						// the identity transform. The transforms of its instances are composed
						// from there.
						if (geo.Visibility != Visibility.NotVisible)
							processGeometryObjectArray(geo, e.Category, im, exportPath, tw, indigo_mesh_for_geom, TryGetDefaultMaterialName(e, doc), Transform.Identity);
					}
				}

				// Write the indigo mesh to file
				if (io.mesh.triangleCount() > 0)
				{
					try
					{
						// The shared mesh is written last, so in the scene file it follows all
						// instance meshes and objects written during the walk. Its mesh element
						// comes before the object element that uses it.
						io.mesh.writeToFile();
						io.mesh.writeMeshXMLElement(tw);
						io.writeObjectXMLElement(tw);
					}
					catch (Exception)
					{
						throw;
					}
				}

			}
			catch (Exception ex)
			{
				// Any failure during the walk ends the whole export as an ErrorMessageException
				// whose text joins the message, source and stack trace.
				throw new ErrorMessageException("Fatal error while exporting meshes: " + ex.Message + ex.Source + ex.StackTrace);
			}
		}


		/// <summary>
		/// Adds the geometry objects of a geometry element to a mesh and writes instanced geometry as separate meshes and objects.
		/// </summary>
		/// <param name="geo">the geo object</param>
		/// <param name="parentCategory">the category of the parent element.</param>
		/// <param name="imesh">The mesh the geometry is added to, or null if only instances should be processed.</param>
		/// <param name="exportPath">The directory in which the .igmesh files are written.</param>
		/// <param name="tw">Text writer used to write to the igs file.</param>
		/// <param name="indigo_mesh_for_geom">Cache of already exported meshes, keyed by symbol id.</param>
		/// <param name="default_mesh_material">The default material given to the indigo mesh.</param>
		/// <param name="parent_to_world">Transform from the parent's space to world space.</param>
		void processGeometryObjectArray(GeometryElement geo, Category parentCategory, RevigoMeshExport.ManagedIndigoMesh imesh, string exportPath, TextWriter tw, Dictionary<ElementId, RevigoMeshExport.ManagedIndigoMesh> indigo_mesh_for_geom, string default_mesh_material, Transform parent_to_world)
		{
			// With imesh null, only GeometryInstance objects produce output, since Mesh and Solid
			// objects need a target mesh.
			if (geo.Objects == null || indigo_mesh_for_geom == null)
				return;


			// Iterate over all objects.
			foreach (GeometryObject obj in geo.Objects)
			{
				if (obj == null)
					continue;

				// Ignore invisible geometry
				if (obj.Visibility == Visibility.NotVisible)
					continue;

				// Objects are told apart by exact runtime type name. Only GeometryInstance, Mesh
				// and Solid are handled, and any other geometry type falls through untouched.
				if (obj.GetType().Name == "GeometryInstance") // This is the type of e.g. imported AutoCAD dxf objects.
				{
					// A GeometryInstance is an instanced object in revit.
					GeometryInstance i = obj as GeometryInstance;

					if (i.Transform != null && i.Symbol != null)
					{
						// Transform for this geometry instance.
						Transform i_transform = parent_to_world.Multiply(i.Transform);

						ManagedIndigoMesh meshForSymbol = null;

						// Check if we have a cached indigo mesh for this GeometryInstance's GeometryElement.
						if (exportInstances && indigo_mesh_for_geom.ContainsKey(i.Symbol.Id))
						{
							// A cache hit reuses the mesh that was already written. The recursion
							// below, with a null mesh, only emits objects for instances nested
							// inside the symbol, placed under this instance's transform.
							meshForSymbol = indigo_mesh_for_geom[i.Symbol.Id];


							// we still want to find the children geometry objects so we can generate the correct transform for this instance.

							if (i.SymbolGeometry != null)
							{
								processGeometryObjectArray(i.SymbolGeometry, i.Symbol.Category, null, exportPath,
													 tw, indigo_mesh_for_geom, default_mesh_material, i_transform);
							}
						}
						else
						{
							// Make new indigo mesh for this GeometryInstance symbol
							if (i.SymbolGeometry != null)
							{
								// File name and mesh name share the counter. For example, the
								// first new symbol mesh is "RevitMesh_0.igmesh" named
								// "RevitMesh_0", and the counter then becomes 1.
								meshForSymbol = new ManagedIndigoMesh(exportPath + "RevitMesh_" + current_object_num + ".igmesh", "RevitMesh_" + current_object_num);

								current_object_num++;

								// The symbol's own Mesh and Solid objects fill meshForSymbol.
								// Instances nested inside it become separate objects rather than
								// part of this mesh.
								processGeometryObjectArray(i.SymbolGeometry, i.Symbol.Category, meshForSymbol, exportPath,
					  					 tw, indigo_mesh_for_geom, default_mesh_material, i_transform);

								// Empty meshes are neither written nor cached, so a later instance
								// of the same symbol is tessellated again under a new counter
								// value.
								if (meshForSymbol.triangleCount() > 0)
								{
									try
									{
										meshForSymbol.writeToFile();
										// The mesh element is written only after its file, and the
										// mesh is cached only after both writes succeed.
										meshForSymbol.writeMeshXMLElement(tw);

										//only cache the mesh of this type if we are merging identical objects.
										if (exportInstances)
											indigo_mesh_for_geom.Add(i.Symbol.Id, meshForSymbol);
									}
									catch (Exception ex)
									{
										LogFileSingleton.Instance.TextWriter.WriteLine(ex.ToString() + ex.Message + ex.StackTrace);
										// A failed write is logged and the mesh is dropped, so
										// this instance gets an empty-instance comment instead of
										// an object.
										meshForSymbol = null;
									}
								}
							}
						}

						// Every handled instance leaves either an object element with its own
						// transform or an XML comment naming the symbol.
						if (meshForSymbol != null && meshForSymbol.triangleCount() > 0)
						{
							//write the object with a transform corresponding to this instance 
							IndigoObject io = new IndigoObject(meshForSymbol, i_transform);

							tw.WriteLine("\t<!-- Instance: " + i.Symbol.Name + " -->" );

							//write it to file
							io.writeObjectXMLElement(tw);
						}
						else
						{
							tw.WriteLine("\t<!--  Empty mesh Instance: " + i.Symbol.Name + " -->" );
						}

					}
				}
				else if (imesh != null)
				{
					// Process Revit tessellated mesh object, unless it belongs to a stacked wall.
					if (!RevigoUtils.IsCategoryOfBuiltInType(parentCategory, BuiltInCategory.OST_StackedWalls) && obj.GetType().Name == "Mesh")
					{
						// Mesh is Revit's class that is equivalent to a triangle mesh
						Autodesk.Revit.DB.Mesh mesh = obj as Mesh;

						// Mesh objects of stacked walls never reach this point. Every triangle of
						// a Mesh takes the caller's default material name, unlike Solid faces,
						// which use their own material, and no uv data is passed for it.
						if (mesh.Visibility != Visibility.NotVisible)
						{
							// the index in this material list is used for storing objects which represent multiple materials in a .igmesh format
							int m0 = imesh.addUsedMaterial(default_mesh_material);

							// 9 is sized of a triangle of 3x vertex with 3 fields per vertex
							double[] vert_positions = new double[mesh.NumTriangles * 9];
							// iterate each triangle in mesh
							for (uint i = 0; i < mesh.NumTriangles; ++i)
							{
								// Get vertices of triangle.

								// retrieve a triangle in Mesh - a Mesh is Revit's equivalent of a mesh
								Autodesk.Revit.DB.MeshTriangle tri = mesh.get_Triangle((int)i);

								// must * conversion by factor due to revit's internal unit of measurement being the foot ( rather than meters )
								// retrieve each vertex of the triangle
								vert_positions[i * 9 + 0] = tri.get_Vertex(0).X * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 1] = tri.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 2] = tri.get_Vertex(0).Z * RevigoConstants.FeetToMeters;

								// Each triangle keeps three unshared vertices in 9 doubles, scaled
								// from feet to meters. For example, the second triangle's
								// third-vertex X sits at 1*9+6 = 15.
								vert_positions[i * 9 + 3] = tri.get_Vertex(1).X * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 4] = tri.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 5] = tri.get_Vertex(1).Z * RevigoConstants.FeetToMeters;

								vert_positions[i * 9 + 6] = tri.get_Vertex(2).X * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 7] = tri.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
								vert_positions[i * 9 + 8] = tri.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
							}

							// Add vertex data and triangles to export mesh.
							imesh.addTris(new double[0], 0, vert_positions, (uint)mesh.NumTriangles, (uint)m0);
						}	
					}
					// Process Revit solid object
					else if (obj.GetType().Name == "Solid")
					{
						// Each visible face is triangulated and added under its own material. A
						// face is skipped when it is invisible, when its triangulation is null or
						// invisible, or when its material is named "Default Light Source".
						Solid solid = obj as Solid;

						foreach (Face face in solid.Faces)
						{
							if (face.Visibility == Visibility.NotVisible)
								continue;

							// Triangulate face.
							Mesh face_tess = face.Triangulate();

							if (face_tess != null && face_tess.Visibility != Visibility.NotVisible)
							{
								// Compute material for face.  Use default material if face has no material set.
								ElementId matel = face.MaterialElementId;
								// The material id is resolved first, and face.MaterialElement is
								// the fallback when that gives no Material.
								Autodesk.Revit.DB.Material face_material = doc.get_Element(matel) as Autodesk.Revit.DB.Material;
								if (face_material == null)
								{
									face_material = face.MaterialElement;
								}

								// m0 is the material index returned by addUsedMaterial and is
								// given to every triangle of this face. Faces without a material
								// use "default", not the element's default name.
								int m0 = 0;
								if (face_material != null)
								{
									// A face with this material is left out of the mesh
									// altogether.
									if(face_material.Name == "Default Light Source")
										continue;

									m0 = imesh.addUsedMaterial(face_material.Name);
								}
								else
								{
									m0 = imesh.addUsedMaterial("default");
								}



								// Extract uv triplets
								List<double> uv_pairs = new List<double>();
								// The uv data is built per edge. Each tessellated edge point
								// appends five doubles: x, y, z in meters, then the unscaled face
								// u and v. For example, a 3-point edge adds 15 doubles and adds 3
								// to num_uvs. Interior triangle vertices get no entry.
								int num_uvs = 0;
								//for each loop in solid / face
								foreach (EdgeArray eloop in face.EdgeLoops)
								{
									foreach (Edge edge in eloop)
									{
										// Get tessellated points on edge
										IList<UV> tessuvs = edge.TessellateOnFace(face);

										// Get tessellated vertices on edge
										IList<XYZ> vertices = edge.Tessellate();

										// Positions and uvs are paired by index, so an edge whose
										// two tessellations differ in length is logged and
										// contributes nothing.
										if (tessuvs.Count == vertices.Count)
										{
											for (int i = 0; i < vertices.Count; i++)
											{
												uv_pairs.Add(vertices[i].X * RevigoConstants.FeetToMeters);
												uv_pairs.Add(vertices[i].Y * RevigoConstants.FeetToMeters);
												uv_pairs.Add(vertices[i].Z * RevigoConstants.FeetToMeters);
												uv_pairs.Add(tessuvs[i].U);
												uv_pairs.Add(tessuvs[i].V);

												num_uvs++;
											}
										}
										else
										{
											LogFileSingleton.Instance.TextWriter.WriteLine("uv and vert size different.");
										}
									}
								}

								// Extract vertex positions and triangles.
								double[] vert_positions = new double[face_tess.NumTriangles * 9];
								// Uses the same 9-doubles-per-triangle layout as the Mesh branch,
								// taken from the face triangulation.
								for (uint i = 0; i < face_tess.NumTriangles; ++i)
								{
									// Get vertices of triangle.
									MeshTriangle tri = face_tess.get_Triangle((int)i);
									vert_positions[i * 9 + 0] = tri.get_Vertex(0).X * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 1] = tri.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 2] = tri.get_Vertex(0).Z * RevigoConstants.FeetToMeters;

									vert_positions[i * 9 + 3] = tri.get_Vertex(1).X * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 4] = tri.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 5] = tri.get_Vertex(1).Z * RevigoConstants.FeetToMeters;

									vert_positions[i * 9 + 6] = tri.get_Vertex(2).X * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 7] = tri.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
									vert_positions[i * 9 + 8] = tri.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
								}

								// Add vertex data and triangles to export mesh.
								if(vert_positions.Length > 0)
								{
									// Faces that triangulate to zero triangles are not added. The
									// uv list is passed along with its point count, not its double
									// count.
									double[] uv_positions_copy = uv_pairs.ToArray();
									imesh.addTris(uv_positions_copy, (uint)num_uvs, vert_positions, (uint)face_tess.NumTriangles, (uint)m0);
								}
							}
						}
					}

				}
			}
		}


		/// <summary>
		/// Export default light meshes.
		/// </summary>
		void ExportDefaultLightMeshes()
		{
			// Writes two mesh elements that name sphere.igmesh and disc.igmesh by bare paths
			// without the exportPath prefix, at unit scale and without normal smoothing. It writes
			// through tw, so it must run while the scene writer is open.
			tw.WriteLine("\t<mesh>" );
			tw.WriteLine("\t\t<name>internal_light_mesh_sphere</name>");
			tw.WriteLine("\t\t<normal_smoothing>false</normal_smoothing>");
			tw.WriteLine("\t\t<scale>1</scale>");
			tw.WriteLine("\t\t<external><path>sphere.igmesh</path></external>");
			tw.WriteLine("\t</mesh>");

			tw.WriteLine("\t<mesh>");
			tw.WriteLine("\t\t<name>internal_light_mesh_disc</name>");
			tw.WriteLine("\t\t<normal_smoothing>false</normal_smoothing>" );
			tw.WriteLine("\t\t<scale>1</scale>");
			tw.WriteLine("\t\t<external><path>disc.igmesh</path></external>");
			tw.WriteLine("\t</mesh>");
		}
	}
}
