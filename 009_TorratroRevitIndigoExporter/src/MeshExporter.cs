/*
 * Writes a scene as XML plus mesh files for every visible element of a chosen 3D view that is not
 * an element type. The public ExportMeshes stores its arguments in fields, opens the XML writer
 * and calls the private ExportMeshes, which walks the view's elements and passes each element's
 * geometry to processGeometryObjectArray. Loose geometry from all elements is merged into one
 * shared mesh that is written at the end. Each family instance instead gets its own numbered mesh
 * file, which is reused through a dictionary keyed by symbol id while instancing is on.
 * current_object_num and exportInstances are fields that are never reset, so their values carry
 * over if the same object exports again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RevigoMeshExport;
using System.Diagnostics;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Commands;
using Torratro.Revit.IndigoExporter.Databases;
using Ionic.Zip;


namespace Torratro.Revit.IndigoExporter
{
	public class MeshExporter
	{
		private bool exportInstances        = true; // If this is false, the mesh geometry for duplicated objects will be processed again.
		private string exportPath           = "";
		/// <summary>
		/// Suffix for per-instance mesh files and names: 0 gives RevitMesh_0.igmesh, the next one
		/// RevitMesh_1.igmesh, and so on.
		/// </summary>
		private int current_object_num      = 0;
		
		private MaterialDatabase m_material_database;
		private RevigoRenderSettingsV2 settings;
		
		private TextWriter tw;
		
		private Document doc;
		private View3D selectedView;
		
		private BoundingBoxXYZ section;

		

		/// <summary>
		/// Picks a material name in three steps. A TopographySurface uses the element its
		/// structural material parameter points to. Otherwise the category's material is used, and
		/// failing both the result is "default". The topography test compares the runtime type
		/// name, so it matches only that exact type.
		/// </summary>
		private string TryGetDefaultMaterialName(Autodesk.Revit.DB.Element e, Document doc)
		{
			if (e.GetType().Name == "TopographySurface")
			{
				var ts = (e as Autodesk.Revit.DB.TopographySurface);
				var mp_param = ts.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
				if (mp_param != null)
				{
					ElementId m = mp_param.AsElementId();
					Element el = doc.get_Element(m);
					if (el != null)
					{
						return el.Name;
					}
				}
			}
            
            if (e.Category != null && e.Category.Material != null )
            {
                return e.Category.Material.Name;
            }
            
			return "default";		
		}
		

		/// <summary>
		/// igsPath receives the XML. exportPath is joined to mesh file names by plain
		/// concatenation, so it must end in its own separator; for example C:\out\ gives
		/// C:\out\RevitMesh.igmesh. The document comes from RenderCommand's active document, not
		/// from the view argument.
		/// </summary>
		public void ExportMeshes(View3D selectedView_, string exportPath_, string igsPath, MaterialDatabase m_material_database_, RevigoRenderSettingsV2 settings_)
		{
				
			m_material_database = m_material_database_;
			settings            = settings_;
			selectedView        = selectedView_;
			exportPath          = exportPath_; 
			doc                 = RenderCommand.CommandData.Application.ActiveUIDocument.Document;
			
			// The writer is opened before the try block, so it is closed in every case. The
			// closing </scenedata> tag is written only when the export finishes without throwing.
			tw = new StreamWriter(igsPath);
			tw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			tw.WriteLine("<scenedata>");

			try
			{
				this.ExportMeshes();	

				tw.WriteLine("</scenedata>");
			}
			finally
			{
				tw.Close();
			}
		}


        private void ExportMeshes()
		{
			// The collector is scoped to the view's id, so only elements that belong to that view
			// are visited.
			FilteredElementCollector elements = new FilteredElementCollector(doc, this.selectedView.Id);

			elements.WhereElementIsNotElementType();

			FilteredElementIterator iter = elements.GetElementIterator();

			string meshName = "RevitMesh";
			string meshPath = exportPath + "RevitMesh.igmesh";

			this.section = selectedView.SectionBox;
			// When the view has an enabled section box, instancing is turned off and every
			// instance's symbol geometry is meshed again instead of being reused.
			if (this.section != null && this.section.Enabled) // Workaround for section box bug
			{
				exportInstances = false;
			}

            LogFileSingleton.Instance.TextWriter.WriteLine("Exporting Instances: " + exportInstances);

            // Maps a symbol id to the mesh already written for that symbol. Entries are added only
            // while exportInstances is true.
            Dictionary<ElementId, ManagedIndigoMesh> indigo_mesh_for_geom = new Dictionary<ElementId, ManagedIndigoMesh>();

			//create Default mesh
			try
			{
				// The shared mesh collects the loose geometry of every element. Its object uses
				// the identity transform because that geometry is processed with the identity
				// transform as its parent.
				ManagedIndigoMesh imesh = new ManagedIndigoMesh(meshPath, meshName);

				IndigoObject o = new IndigoObject(imesh, Transform.Identity);

				// Setting View on the options makes each element's geometry come out as the
				// selected view shows it.
				Autodesk.Revit.DB.Options opt = RenderCommand.CommandData.Application.Application.Create.NewGeometryOptions();
				opt.View = this.selectedView;
					
					
					
				while (iter.MoveNext())
				{
					// Pumps window messages once per element so the UI stays responsive during a
					// long export.
					RevigoUtils.HandleUIEvents();
					
					Autodesk.Revit.DB.Element e = iter.Current;
                    
                    // Various filters:
                    if(e is FamilySymbol)
                        continue;

					GeometryElement ge = e.get_Geometry(opt);
					if (ge != null && ge.Visibility != Autodesk.Revit.DB.Visibility.Invisible)
					{
                            // Each element's top-level objects go into the shared mesh, with the
                            // identity transform and that element's default material name.
                            processGeometryObjectArray(ge.Objects, e.Category, imesh, exportPath, tw, indigo_mesh_for_geom, TryGetDefaultMaterialName(e, doc), Transform.Identity);
					}

				}
					
				//flush to file
				if (o.mesh.triangleCount() > 0 )
				{
					try
					{
						o.mesh.writeToFile();
						
						o.mesh.writeMeshXMLElement(tw);
						
						o.writeObjectXMLElement(tw);
					}
					catch (Exception)
					{
						throw;
					}
                }
			}
            catch(Exception exc)
            {                
                // Any failure is rethrown as ErrorMessageException, with the message, source and
                // stack trace joined into one string.
                throw new ErrorMessageException( "Fatal error while exporting meshes: " + exc.Message + exc.Source + exc.StackTrace); 
            }
		}
		
		
		/// <param name="indigo_mesh_for_geom">A map from element_symbol -> instance mesh for that symbol.</param>
		/// <param name="default_mesh_material">The default material to use for this mesh, based on the category of the element being exported (usually)</param>
		private void processGeometryObjectArray(GeometryObjectArray objects, Category parentCategory, ManagedIndigoMesh imesh, string exportPath, TextWriter tw, Dictionary<ElementId, ManagedIndigoMesh> indigo_mesh_for_geom, string default_mesh_material, Transform parent_to_world)
		{
			// Walks the tree recursively, and parent_to_world builds up down through nested
			// instances. A null imesh means the symbol's mesh already exists, so loose geometry is
			// skipped and only nested instance objects are emitted.
			if (objects == null || indigo_mesh_for_geom == null)
				return;

			foreach(GeometryObject ob in objects)
			{
				if (ob != null && ob.Visibility != Autodesk.Revit.DB.Visibility.Invisible)
				{
					if (ob.GetType().Name == "GeometryInstance")
					{
						GeometryInstance i = ob as GeometryInstance;
						if (i.Transform != null && i.Symbol != null)
						{
							// Composes the parent's transform with this instance's transform. For
							// an instance inside an instance this gives world × outer × inner.
							Transform t = parent_to_world.Multiply(i.Transform);
							
							ManagedIndigoMesh symbol_mesh = null;
							// Reuse path: the cached mesh is placed again, and the recursion with
							// a null imesh still emits objects for instances nested inside the
							// symbol, using the composed transform.
							if (exportInstances && indigo_mesh_for_geom.ContainsKey(i.Symbol.Id))
							{
								symbol_mesh = indigo_mesh_for_geom[i.Symbol.Id];

								if (i.SymbolGeometry != null && i.SymbolGeometry.Objects != null)
									processGeometryObjectArray(i.SymbolGeometry.Objects, i.Symbol.Category, null, exportPath, tw, indigo_mesh_for_geom, default_mesh_material, t);
							}
							else
							{
								if (i.SymbolGeometry != null && i.SymbolGeometry.Objects != null)
								{
									// The counter is advanced before it is known whether the mesh
									// gets any triangles, so an empty mesh still uses up a number.
									symbol_mesh = new ManagedIndigoMesh(exportPath + "RevitMesh_" + current_object_num.ToString() + ".igmesh", "RevitMesh_" + current_object_num.ToString());
									current_object_num++;

									processGeometryObjectArray(i.SymbolGeometry.Objects, i.Symbol.Category, symbol_mesh, exportPath, tw, indigo_mesh_for_geom, default_mesh_material, t);

									// A mesh is written and cached only when it has triangles. An
									// empty mesh is never cached, so a later instance of the same
									// symbol processes its geometry again.
									if (symbol_mesh.triangleCount() > 0 )
									{
										try
										{
											symbol_mesh.writeToFile();
											
											symbol_mesh.writeMeshXMLElement(tw);
											
											if (exportInstances)
												indigo_mesh_for_geom.Add(i.Symbol.Id, symbol_mesh);
										}
										catch (Exception e)
										{
                                            // After a write failure the error is logged and the
                                            // mesh is treated as empty, so the instance is written
                                            // only as an "Empty mesh" comment.
                                            LogFileSingleton.Instance.TextWriter.WriteLine(e.ToString() + e.Message + e.StackTrace);

											//if we failed to create files for this mesh, mark it empty
											symbol_mesh = null;
										}
                                    }
								}
							}

							// One object element is written per instance, and t carries that
							// instance's placement.
							if (symbol_mesh != null && symbol_mesh.triangleCount() > 0)
							{
								//NOTE: we're assuming symbol to instance transform
								//is rigid here	
								IndigoObject io = new IndigoObject(symbol_mesh, t);
								
								//write objects to xml
                                tw.WriteLine("\t<!-- Instance: " + i.Symbol.Name + " -->");
								io.writeObjectXMLElement(tw);
							}
							else
							{
								tw.WriteLine("\t<!--  Empty mesh Instance: " + i.Symbol.Name + " -->");
							}
						}
					}
					else if (imesh != null)
					{
						// Loose Mesh objects are dropped when the parent category is lighting
						// fixtures; Solid objects below are not checked for this. Both branches
						// match on the runtime type name.
						if 
						(
							!RevigoUtils.IsCategoryOfBuiltInType(parentCategory, Autodesk.Revit.DB.BuiltInCategory.OST_LightingFixtures) && 
							ob.GetType().Name == "Mesh" 
						)
						{
							Autodesk.Revit.DB.Mesh m = (ob as Autodesk.Revit.DB.Mesh);
							
							if (m.Visibility != Autodesk.Revit.DB.Visibility.Invisible)
							{
								// Every triangle of a loose mesh uses the element's default
								// material, and addUsedMaterial supplies the index passed with the
								// triangles.
								int imat_num = imesh.addUsedMaterial(default_mesh_material);
								
								// Nine doubles per triangle, three vertices of x, y and z each,
								// converted from feet to meters. Two triangles give 18 entries,
								// and the second triangle starts at index 9.
								double[] triangle_verts = new double[m.NumTriangles * 9];

								for (uint tindex = 0; tindex < m.NumTriangles; tindex++)
								{
									MeshTriangle t = m.get_Triangle((int)tindex);

									triangle_verts[tindex * 9 + 0] = t.get_Vertex(0).X * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 1] = t.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 2] = t.get_Vertex(0).Z * RevigoConstants.FeetToMeters;
									
									triangle_verts[tindex * 9 + 3] = t.get_Vertex(1).X * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 4] = t.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 5] = t.get_Vertex(1).Z * RevigoConstants.FeetToMeters;

									triangle_verts[tindex * 9 + 6] = t.get_Vertex(2).X * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 7] = t.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
									triangle_verts[tindex * 9 + 8] = t.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
								}
								
								// Loose meshes carry no UV data, so an empty array and a count of
								// 0 are passed.
								imesh.addTris(new double[0], 0, triangle_verts, (uint)m.NumTriangles, (uint)imat_num);

							}
						}
						else if (ob.GetType().Name == "Solid")
						{
							Autodesk.Revit.DB.Solid s = ob as Autodesk.Revit.DB.Solid;
						
							foreach(Autodesk.Revit.DB.Face f in s.Faces)
							{
								if (f.Visibility != Autodesk.Revit.DB.Visibility.Invisible)
								{
									// Each face is triangulated on its own so its triangles can
									// take that face's material.
									Autodesk.Revit.DB.Mesh m = f.Triangulate();
									
									
									if(m != null && m.Visibility != Autodesk.Revit.DB.Visibility.Invisible)
									{
									
										Autodesk.Revit.DB.Material mat = f.MaterialElement;
									
										int imat_num = 0;
										if(mat != null)
										{
                                            // A face whose material is named "Default Light
                                            // Source" is skipped; the continue moves on to the
                                            // next face.
                                            if(mat.Name == "Default Light Source"){
                                                continue;
                                            }

											imat_num = imesh.addUsedMaterial(mat.Name);
										}
										else
										{
											imat_num = imesh.addUsedMaterial("default");
										}
									
										List<double> uv_and_verts = new List<double>();
									
										int num_uv_verts = 0;
										
										// Collects the UV points from the tessellated edges of the
										// face's loops, five doubles per point: x, y and z in
										// meters, then u and v. An edge with 3 points adds 15
										// doubles and raises num_uv_verts by 3. An edge whose UV
										// count differs from its point count is logged and
										// skipped.
										foreach(Autodesk.Revit.DB.EdgeArray ea in f.EdgeLoops)
										{
											foreach (Autodesk.Revit.DB.Edge e in ea)
											{
												IList<Autodesk.Revit.DB.UV> uv = e.TessellateOnFace(f);
												IList<Autodesk.Revit.DB.XYZ> v = e.Tessellate();
											
												if (uv.Count == v.Count)
												{
													for (int ei = 0; ei < v.Count; ei++)
													{
														uv_and_verts.Add(v[ei].X * RevigoConstants.FeetToMeters);
														uv_and_verts.Add(v[ei].Y * RevigoConstants.FeetToMeters);
														uv_and_verts.Add(v[ei].Z * RevigoConstants.FeetToMeters);
														uv_and_verts.Add(uv[ei].U);
														uv_and_verts.Add(uv[ei].V);
															
														num_uv_verts++;
													}
												}
												else
												{
                                                    LogFileSingleton.Instance.TextWriter.WriteLine("uv and vert size different.");
												}
											}
										}
											
										double[] triangle_verts = new double[m.NumTriangles * 9];
									
										for (uint tindex = 0; tindex < m.NumTriangles; tindex++)
										{
											MeshTriangle t = m.get_Triangle((int)tindex);

											triangle_verts[tindex * 9 + 0] = t.get_Vertex(0).X * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 1] = t.get_Vertex(0).Y * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 2] = t.get_Vertex(0).Z * RevigoConstants.FeetToMeters;
									
											triangle_verts[tindex * 9 + 3] = t.get_Vertex(1).X * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 4] = t.get_Vertex(1).Y * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 5] = t.get_Vertex(1).Z * RevigoConstants.FeetToMeters;
											
											triangle_verts[tindex * 9 + 6] = t.get_Vertex(2).X * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 7] = t.get_Vertex(2).Y * RevigoConstants.FeetToMeters;
											triangle_verts[tindex * 9 + 8] = t.get_Vertex(2).Z * RevigoConstants.FeetToMeters;
										}
								
										// Triangles are added only when triangulation produced
										// some. The asserts, which run only in debug builds, check
										// the five-doubles-per-point layout.
										if (triangle_verts.Length > 0)
										{
											Debug.Assert(uv_and_verts.Count % 5 == 0, "uv_and_verts is not a multiple of 5.");
											Debug.Assert(num_uv_verts == uv_and_verts.Count / 5 ,"uv and verts counts do not match.");

											double[] uv_and_verts_array = uv_and_verts.ToArray();
											

											imesh.addTris(uv_and_verts_array, (uint)num_uv_verts, triangle_verts, (uint)m.NumTriangles, (uint)imat_num);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Writes two mesh elements that point to the external files sphere.igmesh and disc.igmesh
		/// by relative path, with normal smoothing off and scale 1.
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
