/*
 * Builds, once, a flat mesh that fills a large rectangle except for a hole bounded by a 66-point
 * outline. Update turns the component off on its first run, which also happens in the editor
 * because of ExecuteInEditMode. It then writes the vertices and triangles into the MeshFilter's
 * mesh. Vertices 0 to 65 trace the outline, and 66 to 70 sit on the frame: four corners plus the
 * bottom midpoint. Each frame vertex fans triangles over a run of consecutive outline vertices,
 * and single bridging triangles join neighbouring frame vertices so the runs meet.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshCarClip : MonoBehaviour {
	void Update() {
		this.enabled = false;
		
		MeshFilter mesh = this.gameObject.GetComponent<MeshFilter>();
		Mesh msh = mesh.mesh;
		
		int count = 66;
		Vector3[] vts = new Vector3[count + 5];
		vts[0]=new Vector3(89,82,0);
		vts[1]=new Vector3(64,74,0);
		vts[2]=new Vector3(43,58,0);
		vts[3]=new Vector3(33,41,0);
		vts[4]=new Vector3(23,17,0);
		vts[5]=new Vector3(18,-5,0);
		vts[6]=new Vector3(15,-24,0);
		vts[7]=new Vector3(13,-46,0);
		vts[8]=new Vector3(14,-66,0);
		vts[9]=new Vector3(13,-82,0);
		vts[10]=new Vector3(15,-98,0);
		vts[11]=new Vector3(20,-116,0);
		vts[12]=new Vector3(26,-131,0);
		vts[13]=new Vector3(37,-143,0);
		vts[14]=new Vector3(50,-151,0);
		vts[15]=new Vector3(64,-162,0);
		vts[16]=new Vector3(68,-176,0);
		vts[17]=new Vector3(74,-192,0);
		vts[18]=new Vector3(83,-206,0);
		vts[19]=new Vector3(94,-217,0);
		vts[20]=new Vector3(109,-228,0);
		vts[21]=new Vector3(128,-237,0);
		vts[22]=new Vector3(145,-239,0);
		vts[23]=new Vector3(164,-240,0);
		vts[24]=new Vector3(185,-235,0);
		vts[25]=new Vector3(204,-228,0);
		vts[26]=new Vector3(222,-213,0);
		vts[27]=new Vector3(232,-195,0);
		vts[28]=new Vector3(239,-175,0);
		vts[29]=new Vector3(258,-175,0);
		vts[30]=new Vector3(275,-175,0);
		vts[31]=new Vector3(290,-176,0);
		vts[32]=new Vector3(291,-191,0);
		vts[33]=new Vector3(297,-206,0);
		vts[34]=new Vector3(306,-219,0);
		vts[35]=new Vector3(321,-231,0);
		vts[36]=new Vector3(336,-237,0);
		vts[37]=new Vector3(356,-240,0);
		vts[38]=new Vector3(378,-235,0);
		vts[39]=new Vector3(396,-220,0);
		vts[40]=new Vector3(410,-201,0);
		vts[41]=new Vector3(416,-182,0);
		vts[42]=new Vector3(415,-169,0);
		vts[43]=new Vector3(435,-164,0);
		vts[44]=new Vector3(454,-154,0);
		vts[45]=new Vector3(466,-138,0);
		vts[46]=new Vector3(469,-116,0);
		vts[47]=new Vector3(468,-90,0);
		vts[48]=new Vector3(466,-65,0);
		vts[49]=new Vector3(458,-46,0);
		vts[50]=new Vector3(445,-29,0);
		vts[51]=new Vector3(426,-22,0);
		vts[52]=new Vector3(404,-9,0);
		vts[53]=new Vector3(382,-3,0);
		vts[54]=new Vector3(357,5,0);
		vts[55]=new Vector3(342,16,0);
		vts[56]=new Vector3(328,32,0);
		vts[57]=new Vector3(313,52,0);
		vts[58]=new Vector3(291,68,0);
		vts[59]=new Vector3(270,78,0);
		vts[60]=new Vector3(244,83,0);
		vts[61]=new Vector3(220,87,0);
		vts[62]=new Vector3(193,90,0);
		vts[63]=new Vector3(170,90,0);
		vts[64]=new Vector3(145,89,0);
		vts[65]=new Vector3(121,88,0);
		
		vts[66]=new Vector3(-1760,1440,0);
		vts[67]=new Vector3(-1760,-1440,0);
		vts[68]=new Vector3(0,-1440,0);
		vts[69]=new Vector3(1760,-1440,0);
		vts[70]=new Vector3(1760,1440,0);
		
		int[] tri = new int[(vts.Length + 2) * 3];
		
		int index = 0;
		
		int len = 24;
		int vect = 0;
		
		// vect starts one below the first outline vertex because each fan loop increments it at
		// the start of every triangle.
		vect--;
		
		// Each pass writes one triangle (centre, vect, vect+1). The loop's own increment plus the
		// inner ++index use three slots, and index%3 marks a triangle start only because every run
		// begins at a multiple of 3 (0, 27, 78, 123, 153). Here 24 slots give 8 triangles from
		// corner 66 over outline vertices 0 to 8.
		for(index=0; index < len; index++) {
			if(index%3==0) {
				tri[index]=count;
				vect++;
			} else {
				tri[index]=vect;
				if((++index) < len) {
					tri[index]=vect+1;
				}
			}
		}
		
		// Bridging triangle that joins corners 67 and 66 through outline vertex 7.
		tri[len]=count+1;//67
		tri[++len]=count;//66
		tri[++len]=7;
		
		
		index = ++len;
		
		len = len + 48;
		
		// vect is 7 after the first fan. Stepping it back to 6 makes this fan of 16 triangles from
		// corner 67 start at vertex 7 and end at 23.
		vect--;
		
		for(; index < len; index++) {
			if(index%3==0) {
				tri[index]=count+1;
				vect++;
			} else {
				tri[index]=vect;
				if((++index) < len) {
					tri[index]=vect+1;
				}
			}
		}
		
		vect++;
		
		tri[len]=count+2;
		tri[++len]=count+1;
		tri[++len]=23;
		
		index = ++len;
		
		len = len + 42;
		
		vect--;
		
		for(; index < len; index++) {
			if(index%3==0) {
				tri[index]=count+2;
				vect++;
			} else {
				tri[index]=vect;
				if((++index) < len) {
					tri[index]=vect+1;
				}
			}
		}
		
		vect++;
		
		tri[len]=count+3;
		tri[++len]=count+2;
		tri[++len]=37;
		
		index = ++len;
		
		len = len + 27;
		
		vect--;
		
		for(; index < len; index++) {
			if(index%3==0) {
				tri[index]=count+3;
				vect++;
			} else {
				tri[index]=vect;
				if((++index) < len) {
					tri[index]=vect+1;
				}
			}
		}
		
		vect++;
		
		tri[len]=count+4;
		tri[++len]=count+3;
		tri[++len]=46;
		
		index = ++len;
		
		len = len + 57;
		
		vect--;
		
		for(; index < len; index++) {
			if(index%3==0) {
				tri[index]=count+4;
				vect++;
			} else {
				tri[index]=vect;
				if((++index) < len) {
					tri[index]=vect+1;
				}
			}
		}
		
		vect++;
		
		// The last two triangles close the ring: corner 70 with vertices 65 and 0, then corner 70
		// with vertex 0 and corner 66.
		tri[len]=count+4;
		tri[++len]=count-1;
		tri[++len]=0;
		tri[++len]=count+4;
		tri[++len]=0;
		tri[++len]=count;
		
		msh.vertices = vts;
		msh.triangles = tri;
	}
	
}
