/*
 * Builds the renderer XML for a grass scatter and records which material names it should cover.
 * CreateGrassScatterXml takes five UIDs from the shared counter. It emits back and front diffuse
 * materials, a double-sided blade material that refers to them, a parametric blade surface, and a
 * scatter that places that surface with the blade material. The stored UIDs are later used by
 * GetScatter and checked by ScatterExported, so the XML must be created first.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Torratro.Revit.IndigoExporter.NewExport {
    class GrassScatter {
        public GrassScatter() {
            // Defaults written into the scatter element unless changed before
            // CreateGrassScatterXml.
            Density = 500;
            ViewCulling = true;
        }

        public void AddMaterialNamesToScatterOn(List<string> names) {
            // Duplicates are kept; they do not change ShouldScatter.
            material_names_to_scatter_on.AddRange(names);
        }

        public void AddMaterialNameToScatterOn(string name) {
            material_names_to_scatter_on.Add(name);
        }

        public bool ShouldScatter(string name) {
            // An exact, case-sensitive match against the names added so far.
            return material_names_to_scatter_on.Contains(name);
        }

        public MaterialClasses.Scatter GetScatter() {
            // Carries the scatter UID written into the XML, so it is meaningful only after
            // CreateGrassScatterXml.
            return new MaterialClasses.Scatter(scatter_uid);
        }

        public bool ScatterExported() {
            // Compares each of the five stored UIDs against SceneNodeUID.invalidUID() and is true
            // only when none matches.
            return
                back_uid != SceneNodeUID.invalidUID() &&
                front_uid != SceneNodeUID.invalidUID() &&
                grass_mat_uid != SceneNodeUID.invalidUID() &&
                surface_uid != SceneNodeUID.invalidUID() &&
                scatter_uid != SceneNodeUID.invalidUID();
        }

        public string CreateGrassScatterXml(ref UIDCounter uid_counter) {
            // Takes five consecutive values in a fixed order; with the counter at 10, back is 10,
            // front 11, blade material 12, surface 13, scatter 14, and the counter ends at 15.
            // Each call takes fresh UIDs and overwrites the stored ones.
            back_uid = uid_counter.GetCurrentUIDAndIncrementCounter();
            front_uid = uid_counter.GetCurrentUIDAndIncrementCounter();
            grass_mat_uid = uid_counter.GetCurrentUIDAndIncrementCounter();
            surface_uid = uid_counter.GetCurrentUIDAndIncrementCounter();
            // Inside the XML, the blade material refers to the front and back UIDs, and the
            // scatter refers to the surface and blade material UIDs. Each referenced element is
            // written before the one that uses it.
            scatter_uid = uid_counter.GetCurrentUIDAndIncrementCounter();

            // Scatter
            String xml =
    @"
  <material>
    <name>Grass back</name>
    <uid>" + back_uid + @"</uid>

    <diffuse>
			<albedo>
				<shader>
          

					<shader>
						<![CDATA[  
                 
    				   
def eval(vec3 pos) vec3 :
  let 
    variation = 0.15
    octaves = 5
    r1 = variation * fbm(pos, octaves)
    r2 = variation * fbm(pos + vec3(4564.0, 345.345, 34.0), octaves)
    r3 = variation * fbm(pos + vec3(38765.54, 32423.1, 345.4), octaves)
    
    r = pow(70.0 / 256.0, 2.2)
    g = pow(100.0 / 256.0, 2.2)
    b = pow(50.0 / 256.0, 2.2)
  in
    vec3(r, g, b) + vec3(r1 * r, r2 * g, r3 * b)
    
						]]>
					</shader>
				</shader>
			</albedo>

		</diffuse>
  
  </material>

  <material>
    <name>Grass front</name>
    <uid>" + front_uid + @"</uid>

    <diffuse>
			<albedo>
				<shader>
          

					<shader>
						<![CDATA[  
                 
    				   
def eval(vec3 pos) vec3 :
  let 
    variation = 0.15
    octaves = 5
    r1 = variation * fbm(pos, octaves)
    r2 = variation * fbm(pos + vec3(4564.0, 345.345, 34.0), octaves)
    r3 = variation * fbm(pos + vec3(38765.54, 32423.1, 345.4), octaves)
    
    r = pow(180.0 / 256.0, 2.2)
    g = pow(210.0 / 256.0, 2.2)
    b = pow(120.0 / 256.0, 2.2)
  in
    vec3(r, g, b) + vec3(r1 * r, r2 * g, r3 * b)
    
						]]>
					</shader>
				</shader>
			</albedo>

		</diffuse>
  </material>  

  <material>
    <name>Grass blade material</name>
    <uid>" + grass_mat_uid + @"</uid>

    <double_sided_thin>
      <front_material_uid>" + front_uid + @"</front_material_uid>
      <back_material_uid>" + back_uid + @"</back_material_uid>

      <r_f>
        <constant>
          0.8
        </constant>
      </r_f>

      <transmittance>
        <constant>
          <rgb>
            <rgb>0.3 0.3 0.12</rgb>
            <gamma>1</gamma>
          </rgb>
        </constant>
      </transmittance>

      <front_roughness>
        <constant>0.1</constant>
      </front_roughness>
      <back_roughness>
        <constant>0.4</constant>
      </back_roughness>

      <front_fresnel_scale>
        <constant>1</constant>
      </front_fresnel_scale>

      <back_fresnel_scale>
        <constant>1</constant>
      </back_fresnel_scale>

      <ior>1.5</ior>

    </double_sided_thin>
  </material>


  <parametric_surface>
    <uid>" + surface_uid + @"</uid>
    <name>Grass patch</name>

    <num_u>3</num_u>
    <num_v>5</num_v>
    <shader>
      <shader>
      <![CDATA[  
        def eval(vec2 uv, int surf_index) vec3 :
          let 
            i = real(surf_index)
            u = x(uv)
            v = y(uv)
            width = 0.007
            height = 0.06 + 0.06 * gridNoise(i * 384.4565)
            patch_w = 0.2
            pos = vec3(gridNoise(i), gridNoise(i * 435.6576), 0) * patch_w
            
            taper_factor = sqrt(cos(v * pi() * 0.48))
            bend_y = 0.04 + 0.08 * gridNoise(i * 345345.4565)
            
            v_disp = 0.005
            
            angle = gridNoise(i * 77686.435) * pi() * 2.0
          in
            rotationMatrix(vec3(0,0,1), angle) * vec3((u - 0.5) * width * taper_factor, (bend_y * (cos(v) - 1.0) + ((u - 0.5) * (u - 0.5) * v_disp)), v * height) + 
            pos
          
				]]>
	  </shader>
    </shader>

    <num_surfaces>50</num_surfaces>
  </parametric_surface>


  <!-- The grass scatter object -->
  <scatter>
    <name>the scatter</name>
    <uid>" + scatter_uid + @"</uid>
    
    <geometry_uid>" + surface_uid + @"</geometry_uid>
    <materials>
      <material_uid>" + grass_mat_uid + @"</material_uid>
    </materials>


    <density>" + Density + @"</density>

    <view_culling>" + ViewCulling.ToString().ToLower() + @"</view_culling>

    <shader>
      <shader>
        <![CDATA[  
                				   
def evalScale(int index) real :
	#0.3
	0.3 + 0.6 * gridNoise(real(index) * 384.4565)
    
def evalCreate(int index, vec3 pos) bool :
  true
						]]>

      </shader>
    </shader>
  </scatter>";

            return xml;
        }

        /// <summary>
        /// Written as the unsigned integer text of the density element.
        /// </summary>
        public uint Density { get; set; }
        /// <summary>
        /// Lower-cased when written, giving "true" or "false".
        /// </summary>
        public bool ViewCulling { get; set; }

        private SceneNodeUID back_uid = new SceneNodeUID();
        private SceneNodeUID front_uid = new SceneNodeUID();
        private SceneNodeUID grass_mat_uid = new SceneNodeUID();
        private SceneNodeUID surface_uid = new SceneNodeUID();
        private SceneNodeUID scatter_uid = new SceneNodeUID();

        /// <summary>
        /// Filled through the two Add methods and read only by ShouldScatter.
        /// </summary>
        private List<string> material_names_to_scatter_on = new List<string>();
    }
}
