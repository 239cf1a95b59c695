/*
 * Simulates smoke on a 64 × 64 grid stirred by a moving rigidbody and writes the result into a
 * texture each frame. Update first stamps the source's velocity into a small patch and clears its
 * density. It then diffuses density, rescales it to a fixed total and moves it along the velocity
 * field. Velocity is then diffused, carried along itself and corrected for divergence. Each field
 * has a buffer twin: a step reads one array and writes the other, and swapping the references
 * makes the written one current.
 */
using UnityEngine;

public class FluidSim : MonoBehaviour 
{

	//keep square to match texture size 
	static int fluidResX = 64;
	/// <summary>
	/// The arrays below are sized from these values, and Update writes texels 0–63 on each axis, so
	/// the texture should match.
	/// </summary>
	static int fluidResY = 64;

	Texture2D fluidTexture;
	public Material fluidMat;

	public Transform VelSource;

	/// <summary>
	/// Velocities are in cells per step, since advection subtracts them straight from cell
	/// coordinates.
	/// </summary>
	Vector2[,] VelocityField = new Vector2[fluidResX,fluidResY];
	Vector2[,] VelocityFieldBuffer = new Vector2[fluidResX,fluidResY];

	float[,] DensityFieldBuffer = new float[fluidResX,fluidResY];
	float[,] DensityFieldDiffs = new float[fluidResX,fluidResY];
	float[,] DensityField = new float[fluidResX,fluidResY];
	float[,] averagebuffer = new float[fluidResX,fluidResY];
	float[,] averagebuffer2 = new float[fluidResX,fluidResY];

	/// <summary>
	/// SetInputs maps world position with the ratio 64 / InputScaleX, so the default of 64 gives
	/// one cell per world unit.
	/// </summary>
	public int InputScaleX = 64;
	public int InputScaleY = 64;
	public Texture2D _Texture;

	// Use this for initialization
	void Start () 
	{
		// The assigned texture itself is written to, so it must be readable for SetPixel.
		fluidTexture = _Texture;

		fluidTexture.filterMode = FilterMode.Bilinear;
		fluidMat.SetTexture("_MainTex",fluidTexture);
		
		for (int x = 0; x < fluidResX; x++)
		{
			for (int y = 0; y < fluidResY; y++)
			{
				// 0.5 in each of the 4096 cells sums to 2048, the total that ConstantDensity holds
				// in Update.
				DensityField[x,y] = 0.5f;//add in initial smoke
				DensityFieldBuffer[x,y] = 1.0f;
				VelocityField[x,y] = Vector2.zero;
				VelocityFieldBuffer[x,y] = Vector2.zero;

			}
		}
	

	}





	#region safebounds
	/// <summary>
	/// Clamps an index into 0–63, e.g. -1 becomes 0 and 64 becomes 63, so edge cells reuse
	/// themselves as neighbours.
	/// </summary>
	int GetSafeBoundsX(int Xid)
	{
		//needed?
		if (Xid < 0 )
		{
			return 0;
			
		}
		if (Xid >= fluidResX)
		{
			return fluidResX-1;
			
		}
		return Xid;
	}
	
	int GetSafeBoundsY(int Yid)
	{
		//needed?
		if (Yid < 0 )
		{
			return 0;
			
		}
		if (Yid >= fluidResY)
		{
			return fluidResY-1;
			
		}
		return Yid;
	}
	#endregion
	#region constantdensity

	/// <summary>
	/// Scales every cell by the target divided by the current sum, e.g. a sum of 2100 against 2048
	/// multiplies each cell by about 0.975.
	/// </summary>
	void ConstantDensity(float[,] input,ref float[,] output,float totalDensity)
	{
		//calc total
		float total = 0.0f;
		for (int x = 0; x < fluidResX; x++)
		{
			for (int y = 0; y < fluidResY; y++)
			{
				total += input[x,y];
			}
		}

		//rescale to total density
		float density = totalDensity/total;
		for (int x = 0; x < fluidResX; x++)
		{
			for (int y = 0; y < fluidResY; y++)
			{
				output[x,y] = input[x,y]*density;
			}
		}

	}
	#endregion
	/// <summary>
	/// Replaces each cell with its value plus rate times its four neighbours, divided by 1 +
	/// 4·rate. With rate 0.05, a cell of 1 beside empty neighbours becomes 1/1.2 ≈ 0.83.
	/// </summary>
	void DiffuseDensity(float[,] input,ref float[,] output,float rate)
	{
		for (int x = 0; x < fluidResX; x++)
		{
			for (int y = 0; y < fluidResY; y++)
			{
				
				
				// Modulo wraps index 63 + 1 to 0. C# keeps the sign, so 0 − 1 gives −1, which Abs
				// turns into 1.
				int dy_above = Mathf.Abs((y + 1) % fluidResY);
				int dy_below = Mathf.Abs((y - 1) % fluidResY);
				int dx_above = Mathf.Abs((x + 1) % fluidResX);
				int dx_below = Mathf.Abs((x - 1) % fluidResX);
				
				float s = (input[x,y] + rate*( input[x,dy_above]+input[x,dy_below]+input[dx_above,y]+input[dx_below,y]))/(1.0f+4.0f*rate);
				
			
				output[x,y] = s;
			}
		}
	}
	/// <summary>
	/// First zeroes the outer ring of the input array in place; in Update that array is the live
	/// velocity field. Each cell is then blended with its clamped neighbours, using the same
	/// formula as DiffuseDensity.
	/// </summary>
	void DiffuseVelocity(Vector2[,] input,ref Vector2[,] output,float rate)
	{
		for (int x = 0; x < fluidResX; x++)
		{
			input[x,0].x = 0;
			input[x,0].y = 0;
		}
		for (int x = 0; x < fluidResX; x++)
		{
			input[x,fluidResY-1].x = 0;
			input[x,fluidResY-1].y = 0;
		}
		for (int y = 0; y < fluidResY; y++)
		{
			input[0,y].x = 0;
			input[0,y].y = 0;
		}
		for (int y = 0; y < fluidResY; y++)
		{
			input[fluidResX-1,y].x = 0;
			input[fluidResX-1,y].y = 0;
		}
		
		for (int x = 0; x < fluidResX; x++)
		{
			for (int y = 0; y < fluidResY; y++)
			{
				
				int dy_above = y + 1;
				int dy_below = y - 1;
				int dx_above = x + 1;
				int dx_below = x - 1;
				
				dx_above = GetSafeBoundsX(dx_above);
				dy_above = GetSafeBoundsY(dy_above);
				dx_below = GetSafeBoundsX(dx_below);
				dy_below = GetSafeBoundsY(dy_below);
				
				output[x,y].x = (input[x,y].x + rate*( input[x,dy_above].x+input[x,dy_below].x+input[dx_above,y].x+input[dx_below,y].x))/(1.0f+4.0f*rate);
				output[x,y].y = (input[x,y].y + rate*( input[x,dy_above].y+input[x,dy_below].y+input[dx_above,y].y+input[dx_below,y].y))/(1.0f+4.0f*rate);
				
			}
		}
	}
	#region Advection


	/// <summary>
	/// Clamps the point into 0–63, then rounds to the nearest cell by adding 0.5 and truncating,
	/// e.g. (3.6, 70) gives (4, 63). The second set of clamps keeps the result in range.
	/// </summary>
	void GetCubeIDFromVector (Vector2 pos, out int Xid, out int Yid)
	{
		Xid = 0;
		Yid = 0;
		if (pos.x < 0 )
		{
			pos.x = 0;
			
		}
		if (pos.y < 0 )
		{
			pos.y = 0;
			
		}
		
		
		if (pos.x >= fluidResX)
		{
			pos.x = fluidResX-1;
		}
		if (pos.y >= fluidResY)
		{
			pos.y = fluidResY-1;
		}
		
		
		
		Xid = (int)(pos.x+0.5f);
		Yid = (int)(pos.y+0.5f);
		
		if (Xid < 0 )
		{
			Xid = 0;
			
		}
		if (Yid < 0 )
		{
			Yid = 0;
			
		}
		
		
		if (Xid >= fluidResX)
		{
			Xid = fluidResX-1;
		}
		if (Yid >= fluidResY)
		{
			Yid = fluidResY-1;
		}
	
	}
	/// <summary>
	/// Moves density along the velocity. Each interior cell traces one velocity step back and takes
	/// the input sampled there, e.g. cell (10, 20) with velocity (0.5, −1) reads at (9.5, 21).
	/// Border cells are not written and keep whatever the output held.
	/// </summary>
	void AddVelocityField(Vector2[,] Vel,float[,] input, ref float[,] output)
	{
		//write output (using input)
		for (int x = 1; x < fluidResX-1; x++)
		{
			for (int y = 1; y < fluidResY-1; y++)
			{
				//find last position using current position and a single step along the velocity vector
				Vector2 currentpos = new Vector2(x,y);
				Vector2 currentVel = Vel[x,y];
				Vector2 lastPos = currentpos;
				lastPos -= currentVel;
				
				//if going outside bounds, return to bounds
				if (lastPos.y > fluidResY-1)
				{
					lastPos.y = fluidResY-1;
					
				}
				if (lastPos.x > fluidResX-1)
				{
					lastPos.x = fluidResX-1;
					
				}
				if (lastPos.y < 0.0f)
				{
					lastPos.y = 0.0f;
					
				}
				if (lastPos.x < 0.0f)
				{
					lastPos.x = 0.0f;
					
				}
				//easier indices since becomes square
				int Xid_tr,Yid_tr,Xid_tl,Yid_tl,Xid_br,Yid_br,Xid_bl,Yid_bl;
				
				//square corners
				Vector2 pos_tr = Vector2.zero;
				Vector2 pos_tl = Vector2.zero;
				Vector2 pos_br = Vector2.zero;
				Vector2 pos_bl = Vector2.zero;
				
				//determine corners of square around last position
				pos_tr = lastPos;
				pos_tr.y+=0.5f;
				pos_tr.x-=0.5f;
					
				pos_tl = lastPos;
				pos_tl.y-=0.5f;
				pos_tl.x-=0.5f;
					
				pos_br = lastPos;
				pos_br.y+=0.5f;
				pos_br.x+=0.5f;
					
				pos_bl = lastPos;
				pos_bl.y-=0.5f;
				pos_bl.x+=0.5f;
					
				
				
				//convert each corner to array indices
				GetCubeIDFromVector(pos_tr, out Xid_tl, out Yid_tl);
				GetCubeIDFromVector(pos_br, out Xid_tr, out Yid_tr);
				GetCubeIDFromVector(pos_bl,out Xid_br, out Yid_br);
				GetCubeIDFromVector(pos_tl,out Xid_bl, out Yid_bl);
				
				//remove origin coords
				Vector2 tl = new Vector2(Xid_tl,Yid_tl);
				Vector2 tr = new Vector2(Xid_tr,Yid_tr);
				Vector2 br = new Vector2(Xid_bl,Yid_bl);
				Vector2 bl = new Vector2(Xid_br,Yid_br);
				tl-=lastPos;
				tr-=lastPos;
				br-=lastPos;
				bl-=lastPos;
			
				//bilinear interpolation
				float val = (1.0f+br.x)*((1.0f+br.y)*input[Xid_bl,Yid_bl] + -br.y*input[Xid_tl,Yid_tl]) + -br.x*((1.0f+br.y)*input[Xid_br,Yid_br]+-br.y*input[Xid_tr,Yid_tr]);

				// val is a bilinear blend. br is the floor cell minus lastPos, so −br.x and −br.y
				// are the fractions. For lastPos (9.5, 21.25), floor cell (9, 21) gets weight 0.5
				// × 0.75.
				output[x,y] = val;

			}
		}
	}
	/// <summary>
	/// Uses the same back-trace and bilinear sampling for each component. Update passes the
	/// diffused buffer as both the velocity and the input, so velocity carries itself. The output's
	/// border ring stays as DiffuseVelocity left it, which is zero.
	/// </summary>
	void AddVelocityFieldToVelocity(Vector2[,] Vel,Vector2[,] input, ref Vector2[,] output)
	{
		//write output (using input)
		for (int x = 1; x < fluidResX-1; x++)
		{
			for (int y = 1; y < fluidResY-1; y++)
			{
				//find last position using current position and a single step along the velocity vector
				Vector2 currentpos = new Vector2(x,y);
				Vector2 currentVel = Vel[x,y];
				Vector2 lastPos = currentpos;

				lastPos -= currentVel;
			
				//if going outside bounds, return to bounds
				if (lastPos.y > fluidResY-1)
				{
					lastPos.y = fluidResY-1;
					
				}
				if (lastPos.x > fluidResX-1)
				{
					lastPos.x = fluidResX-1;
					
				}
				if (lastPos.y < 0.0f)
				{
					lastPos.y = 0.0f;
					
				}
				if (lastPos.x < 0.0f)
				{
					lastPos.x = 0.0f;
					
				}
				//easier indices since becomes square
				int Xid_tr,Yid_tr,Xid_tl,Yid_tl,Xid_br,Yid_br,Xid_bl,Yid_bl;
				
				//square corners
				Vector2 pos_tr = Vector2.zero;
				Vector2 pos_tl = Vector2.zero;
				Vector2 pos_br = Vector2.zero;
				Vector2 pos_bl = Vector2.zero;
				
				//determine corners of square around last position
				pos_tr = lastPos;
				pos_tr.y+=0.5f;
				pos_tr.x-=0.5f;
					
				pos_tl = lastPos;
				pos_tl.y-=0.5f;
				pos_tl.x-=0.5f;
					
				pos_br = lastPos;
				pos_br.y+=0.5f;
				pos_br.x+=0.5f;
					
				pos_bl = lastPos;
				pos_bl.y-=0.5f;
				pos_bl.x+=0.5f;
					
				
				
				//convert each corner to array indices
				GetCubeIDFromVector(pos_tr, out Xid_tl, out Yid_tl);
				GetCubeIDFromVector(pos_br, out Xid_tr, out Yid_tr);
				GetCubeIDFromVector(pos_bl,out Xid_br, out Yid_br);
				GetCubeIDFromVector(pos_tl,out Xid_bl, out Yid_bl);
				
				//remove origin coords
				Vector2 tl = new Vector2(Xid_tl,Yid_tl);
				Vector2 tr = new Vector2(Xid_tr,Yid_tr);
				Vector2 br = new Vector2(Xid_bl,Yid_bl);
				Vector2 bl = new Vector2(Xid_br,Yid_br);
				tl-=lastPos;
				tr-=lastPos;
				br-=lastPos;
				bl-=lastPos;
			
				//bilinear interpolation
				float val = (1.0f+br.x)*((1.0f+br.y)*input[Xid_bl,Yid_bl].x + -br.y*input[Xid_tl,Yid_tl].x) + -br.x*((1.0f+br.y)*input[Xid_br,Yid_br].x+-br.y*input[Xid_tr,Yid_tr].x);
				output[x,y].x = val;
				val = (1.0f+br.x)*((1.0f+br.y)*input[Xid_bl,Yid_bl].y + -br.y*input[Xid_tl,Yid_tl].y) + -br.x*((1.0f+br.y)*input[Xid_br,Yid_br].y+-br.y*input[Xid_tr,Yid_tr].y);
				output[x,y].y = val;
			}
		}
	}
	#endregion
	#region Projection


	/// <summary>
	/// Copies the input to the output with each vector capped at length 1. For interior cells it
	/// then takes divergence from central differences and turns it into pressure with one scaling
	/// step rather than an iterative solve. Finally it subtracts half the pressure difference
	/// across each cell.
	/// </summary>
	void ProjectVelocity(Vector2[,] input,ref Vector2[,] output,ref float[,] averagebuffer,ref float[,] averagebuffer2, float rate)
	{

		//compute difference in velocity and average?
		
		for(int x = 0; x < fluidResX;x++)
		{
			for(int y = 0; y < fluidResY;y++)
			{
				averagebuffer[x,y] = 0.0f;
				averagebuffer2[x,y] = 0.0f;
				output[x,y] = input[x,y];
				if (output[x,y].magnitude > 1.0f)
				{
					output[x,y] = output[x,y].normalized*1.0f;
				}
				
			}
		}

		
		for(int x = 1; x < fluidResX-1;x++)
		{
			for(int y = 1; y < fluidResY-1;y++)
			{
				//find indices of neighbour cells within boundary

				int yd_above = y + 1;
				int yd_below = y - 1;
				int xd_above = x + 1;
				int xd_below = x - 1;
				//divergence calc
				averagebuffer[x,y] = -1.0f*rate*((input[xd_above,y].x-input[xd_below,y].x)  + (input[x,yd_above].y-input[x,yd_below].y));
				
				averagebuffer2[x,y] = 0.0f;
				
			}
		}
		
		//pressure from divergence
		for (int x = 1; x < fluidResX-1; x++) 
		{
			for (int y = 1; y < fluidResY-1; y++)
			{
				// With rate 1, neighbour x velocities of 0.4 and 0.2 and no change in y give
				// divergence −0.2 and pressure −0.1.
				averagebuffer2[x,y] = rate*averagebuffer[x,y]*0.5f;
			}
		}

		
		for(int y = 1; y < fluidResY-1;y++)
		{
			for(int x = 1; x < fluidResX-1;x++)
			{
				//find indices of neighbour cells within boundary
				int yd_above = y + 1;
				int yd_below = y - 1;
				int xd_above = x + 1;
				int xd_below = x - 1;
				//change in pressure results in change in velocity
				output[x,y].x-=0.5f*rate*(averagebuffer2[xd_above,y]-averagebuffer2[xd_below,y]);
				output[x,y].y-=0.5f*rate*(averagebuffer2[x,yd_above]-averagebuffer2[x,yd_below]);				
				
			}
		}
		
	}
	#endregion
	/// <summary>
	/// Maps the source's world x and y onto the grid as position × ratio + 32, e.g. world (−8, 4)
	/// with ratio 1 lands on cell (24, 36).
	/// </summary>
	void SetInputs()
	{
		//find location of velocity source on screen (centred on 0,0)
		

		int Xid,Yid;
		float ratio =(float) fluidResX / InputScaleX;

		//get velocity source location in cube mesh indices
		GetCubeIDFromVector( VelSource.position*ratio+Vector3.one*(float)(fluidResX/2), out Xid, out Yid);

		int xd_above = GetSafeBoundsX(Xid + 1);
		int xd_below = GetSafeBoundsX(Xid - 1);
		int yd_above = GetSafeBoundsY(Yid + 1);
		int yd_below = GetSafeBoundsY(Yid - 1);
			

				
		//set velocity and density f(velocity)
		Vector3 velocity =   VelSource.GetComponent<Rigidbody>().velocity*Time.deltaTime*2.0f;
		// The rigidbody's velocity times frame time times 2 becomes the cells-per-step velocity.
		// The five cells of a plus shape take this velocity and lose all their density, cutting a
		// clear trail.
		VelocityField[Xid,Yid]		= velocity;		
		DensityField[Xid,Yid]		= 0;			
		
		VelocityField[Xid,yd_above]	= velocity;		
		DensityField[Xid,yd_above]	= 0;			
		
		VelocityField[Xid,yd_below]	= velocity;		
		DensityField[Xid,yd_below]	= 0;			
		
		VelocityField[xd_above,Yid]	= velocity;		
		DensityField[xd_above,Yid]	= 0;			
		
		VelocityField[xd_below,Yid]	= velocity;		
		DensityField[xd_below,Yid]	= 0;			
	}

	/// <summary>
	/// Packs a value in [0, 1) into four channels. Each channel holds the fractional part of v
	/// times a power of 255, minus the next channel's share divided by 255. A value of exactly 1
	/// packs as all zeros.
	/// </summary>
	Vector4 EncodeFloatRGBA( float v ) {
		Vector4 enc = new Vector4(1.0f, 255.0f, 65025.0f, 16581375.0f);
		float  encdecInv = 1.0f/255.0f;
		Vector4 temp = enc * v;
		temp -= new Vector4(Mathf.Floor(temp.x), Mathf.Floor(temp.y), Mathf.Floor(temp.z),Mathf.Floor(temp.w) );
		Vector4 vec = new Vector4(temp.y,temp.z,temp.w,temp.w);
		temp -= vec*(encdecInv);
		return temp;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Skips near-zero frames, such as while time is stopped, leaving the fields and the
		// texture unchanged.
		if (Time.deltaTime < 0.001f)
			return;

		SetInputs();

		//step 1, update density

		DiffuseDensity(DensityField,ref DensityFieldBuffer,0.05f);//diffuse
		ConstantDensity(DensityFieldBuffer,ref DensityField,64.0f*32.0f);
		AddVelocityField(VelocityField,DensityField,ref DensityFieldBuffer);//add velocity


		float[,] swapf =  DensityFieldBuffer;
		DensityFieldBuffer = DensityField;
		DensityField = swapf;
		//step 2, update velocity, add to velocity

		DiffuseVelocity(VelocityField,ref VelocityFieldBuffer,0.1f);
		AddVelocityFieldToVelocity(VelocityFieldBuffer,VelocityFieldBuffer,ref VelocityField);
		//step 3, projection
		ProjectVelocity(VelocityField,ref VelocityFieldBuffer,ref averagebuffer,ref averagebuffer2, 1.0f);
	

		Vector2[,] swapv =  VelocityFieldBuffer;
		VelocityFieldBuffer = VelocityField;
		VelocityField = swapv;



		Color col = Color.white;
		Color col2 = Color.black;

		for (int x = 0; x < fluidResX; x++)
		{
			for(int y = 0; y < fluidResY; y++)
			{
				float density = DensityField[x,y];

				//comput byte enocded rgba using density value
				float density2 = Mathf.Clamp01(1.0f*density);

				// Clamping density and then scaling by 1/512 keeps the packed value within [0,
				// 1/512].
				Color c = EncodeFloatRGBA(density2*(1.0f/512.0f));
				fluidTexture.SetPixel(x,y,c);

			}
		}
		
     // Uploads all of this frame's SetPixel writes to the GPU in one call.
     fluidTexture.Apply();
	}
}
