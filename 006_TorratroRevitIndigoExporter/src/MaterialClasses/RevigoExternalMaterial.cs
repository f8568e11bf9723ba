/*
 * Turns an external material file into renderer scene XML. When the file exists, the path that
 * IndigoMaterialUnpacker returns for it is loaded as XML, and every child of its root scenedata
 * element is changed in place. In material textures, texture coordinate generation is replaced by
 * a scale matrix built from the sample width and aspect ratio. Relative path elements anywhere are
 * made absolute against the loaded file's folder, and each node gets a uid element before being
 * written out as indented XML in document order. When the file is absent, a grey diffuse material
 * with this material's uid and scatter setting is written instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Xml;

namespace Torratro.Revit.IndigoExporter.MaterialClasses {
    [Serializable]
    public class RevigoExternalMaterial : RevigoMaterial {
        public override RevigoMaterialType GetMatType() {
            return RevigoMaterialType.External;
        }
        /// <summary>
        /// Every scenedata child takes one uid. The material node keeps this material's UniqueID,
        /// so objects referring to the material still resolve. Each other node draws a new uid from
        /// uidCounter, advancing it. If the loaded document's root is not named scenedata (compared
        /// case-insensitively), nothing is written and the result is an empty string.
        /// </summary>
        public override string GetIndigoXML(ref Torratro.Revit.IndigoExporter.NewExport.UIDCounter uidCounter) {
            // Vertical scale factor: aspect ratio 2 gives ratio 0.5. Ratios below 0.001 use the
            // fixed value instead of dividing by a near-zero number.
            float ratio = ExternalMaterialAspectRatio < 0.001 ? 0.7501876f : 1 / ExternalMaterialAspectRatio;
            // Textures repeat once per sample width. For example, width 0.5 gives sz 2, and with
            // aspect ratio 2 the matrix below becomes "2 0 0 1".
            float sz = 1 / ExternalMaterialSampleWidth;

            if (File.Exists(ExternalMaterialPath)) {
                string pathToIGM = IndigoMaterialUnpacker.getUnpackedIGMPathForMatFile(ExternalMaterialPath);
                string s = String.Empty;
                XmlDocument doc = new XmlDocument();
                doc.Load(pathToIGM);
                XmlNode sceneDataNode = null;
                foreach (XmlNode c in doc.ChildNodes) {
                    if (c.Name.ToLower() == "scenedata") {
                        sceneDataNode = c;
                    }
                }
                if (sceneDataNode != null) {
                    List<XmlNode> matNodes = new List<XmlNode>();
                    // Index in matNodes of the material node. It stays -1 when no material element
                    // exists, and then every node takes a counter uid. When several material
                    // elements exist, the last one keeps the material's own uid.
                    int actualMaterialNodeNumber = -1;
                    for (XmlNode node = sceneDataNode.FirstChild; node != null; node = node.NextSibling) { // we assume one material per file
                        if (node.NodeType != XmlNodeType.Element)
                            continue;
                        if (node.Name.ToLower() == "material") {
                            foreach (XmlNode matLayer in node.ChildNodes) {
                                foreach (XmlNode textureNode in matLayer.ChildNodes) {
                                    if (textureNode.Name.ToLower() == "texture") {
                                        // Fix UV options
                                        foreach (XmlNode uvCoordGenOption in textureNode.ChildNodes) {
                                            if (uvCoordGenOption.Name.ToLower() == "tex_coord_generation") {
                                                textureNode.RemoveChild(uvCoordGenOption);
                                            }
                                        }
                                        // The new uv matrix scales u by sz and v by sz * ratio,
                                        // with no shear or offset.
                                        XmlElement uvCoordGenNode = doc.CreateElement("tex_coord_generation");
                                        string uvCoordGen = "<uv>";
                                        uvCoordGen += "<matrix>";
                                        uvCoordGen += sz.ToString() + " 0 ";
                                        uvCoordGen += "0 " + (sz * ratio).ToString();
                                        uvCoordGen += "</matrix>";
                                        uvCoordGen += "</uv>";
                                        uvCoordGenNode.InnerXml = uvCoordGen;
                                        textureNode.AppendChild(uvCoordGenNode);
                                    }
                                }
                            }
                            // Set before the Add below, so it equals the index this node is about
                            // to take.
                            actualMaterialNodeNumber = matNodes.Count;
                        }
                        // Relative paths in any node, such as texture file paths, are resolved
                        // against the loaded file's folder. Rooted paths are left as they are.
                        XmlNodeList lst = node.SelectNodes(".//path");
                        foreach (XmlNode n in lst) {
                            string innerText = n.InnerText;
                            if (!Path.IsPathRooted(innerText)) {
                                string matDir = Path.GetDirectoryName(pathToIGM);
                                string absPath = Path.Combine(matDir, innerText);
                                n.InnerText = absPath;
                            }
                        }
                        matNodes.Add(node);
                    }
                    for (int i = 0; i < matNodes.Count; i++) {
                        NewExport.SceneNodeUID thisUID;
                        if (i == actualMaterialNodeNumber)
                            thisUID = UniqueID;
                        else
                            thisUID = uidCounter.GetCurrentUIDAndIncrementCounter();
                        XmlElement UIDNode = doc.CreateElement("uid");
                        UIDNode.InnerText = thisUID.ToString(); // level is irrelevant in materials
                        matNodes[i].AppendChild(UIDNode);
                        // Write node
                        using (StringWriter sw = new StringWriter()) {
                            // Each node is written on its own with two-space indentation, and
                            // consecutive nodes are separated by a blank line.
                            using (XmlTextWriter writer = new XmlTextWriter(sw)) {
                                writer.Formatting = System.Xml.Formatting.Indented;
                                writer.Indentation = 2;
                                matNodes[i].WriteTo(writer);
                            }
                            string indigoXMLNodeString = sw.ToString();
                            s += indigoXMLNodeString + "\n\n";
                        }
                    }
                    
                }
                return s;
            }
            else {
                // Create a dummy material - fall back to a Diffuse for now
                DiffuseMaterial dm = new DiffuseMaterial(this.Name);
                // Constant albedo of 0.8 in each channel.
                dm.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(.8f), 2.2f));
                // Keeps this material's uid so references to it still resolve.
                dm.UniqueID = this.UniqueID;
                dm.Scatter = this.Scatter;
                return dm.XML();
            }
        }
        public RevigoExternalMaterial(string name_) {
            this.Name = name_;
        }
    }
}
