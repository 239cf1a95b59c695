using UnityEngine;
using Xunit;
using static TestGame;

// Graphics: the camera composite and its companions, generated meshes, the textures that
// FluidSim and RayTracer write, and the particle bursts. Nothing is drawn: a camera's render
// messages are delivered with Driver.Send as the renderer would, and the tests read the material,
// transforms, mesh arrays, texture pixels and emitted particles the scripts leave.
public class GraphicsTests
{
	public GraphicsTests() { Fresh(); }

	// The renderer hands the camera's image to its scripts; returns the material they blitted with.
	static Material Render(Component cam)
	{
		Driver.Send(cam.gameObject, "OnRenderImage", new RenderTexture(64, 64, 24), new RenderTexture(64, 64, 0));
		return Graphics.LastBlitMaterial;
	}

	// The mesh a generator handed to its object's MeshFilter.
	static Mesh Shown(Component generator)
	{
		return generator.GetComponent<MeshFilter>().mesh;
	}

	[Fact]
	public void TheCompositeFadesInTheHudAndCarriesParallaxAndInvert()
	{
		LevelUnlockLogic.InvertColour = true;
		CustomEffect3 effect = Make<CustomEffect3>("Camera", new Vector3(20, 40, -10));
		effect.transform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
		effect.shaderRGB = Shader.Find("Composite");
		effect.BGTexture = new Texture2D(8, 8);
		effect.HudTexture = new RenderTexture(64, 64, 0);
		effect.Distance = 2f;
		effect.gameObject.AddComponent<LateMenuFade>();
		Driver.Step();
		Material mat = Render(effect);
		Assert.Same(effect.shaderRGB, mat.shader);
		Assert.Same(effect.BGTexture, mat.GetTexture("_BGTex"));
		Assert.Same(effect.HudTexture, mat.GetTexture("_blend1Tex"));
		Assert.Equal(0f, mat.GetFloat("_BlendFactor"));
		Assert.Equal(1f, mat.GetFloat("_Invert"));
		// 45 degrees of yaw is 0.5; the position adds 0.005 a unit over Distance.
		Vector4 offset = mat.GetVector("_BGOffset");
		Assert.Equal(0.1f, offset.x, 4);
		Assert.Equal(0.55f, offset.y, 4);

		Driver.Step(60);
		Assert.InRange(Render(effect).GetFloat("_BlendFactor"), 0.45f, 0.55f);
		LevelUnlockLogic.InvertColour = false;
		Driver.Step(60);
		Assert.Equal(1f, Render(effect).GetFloat("_BlendFactor"));
		Assert.Equal(0f, mat.GetFloat("_Invert"));
	}

	[Fact]
	public void InCheatModeTheDebugButtonHoldsTheHudBlendAtZeroUntilPressedAgain()
	{
		CustomEffect3 effect = Make<CustomEffect3>("Camera");
		effect.BlendFactor = 0.7f;
		Driver.Step();
		Driver.Press("Debug");
		Driver.Step(); // released
		Assert.Equal(0.7f, Render(effect).GetFloat("_BlendFactor"));

		DebugOptions.CheatModeActive = true;
		Driver.Press("Debug");
		Driver.Step();
		effect.BlendFactor = 0.7f; // as LateMenuFade or the inspector would set it
		Assert.Equal(0f, Render(effect).GetFloat("_BlendFactor"));
		Driver.Press("Debug");
		Assert.Equal(1f, Render(effect).GetFloat("_BlendFactor"));
	}

	[Fact]
	public void TheCameraCompanionsFollowTheMainCameraAndSetUpTheirCameras()
	{
		Camera main = Make<Camera>("Main Camera", new Vector3(1, 2, -30));
		main.gameObject.tag = "MainCamera";
		Transform sky = Make<SkyBox>("Sky").transform;
		ReflectionCam mirror = Make<ReflectionCam>("ReflectionCamera");
		mirror.sourceCamera = main;
		Camera post = Make<Camera>("PostCamera");
		post.gameObject.AddComponent<PostProcessCamera>();
		ScaleByAspect backdrop = Make<ScaleByAspect>("Backdrop");
		backdrop.OutPutCam = Make<Camera>("OutputCamera");
		backdrop.transform.localScale = new Vector3(1, 10, 1);
		EarlyDepthCamera depth = Make<EarlyDepthCamera>("DepthCamera");
		depth.Mat = new Material(Shader.Find("Outline"));
		Camera depthCam = depth.GetComponent<Camera>();

		Driver.Step();
		Assert.Equal(1f, post.aspect);
		Assert.Equal(10f * (1920f / 1080f) / 1.3919f, backdrop.transform.localScale.x, 3);
		Assert.Equal(DepthTextureMode.DepthNormals, depthCam.depthTextureMode);
		main.transform.position = new Vector3(50, 5, -20);
		main.transform.rotation = Quaternion.Euler(new Vector3(10, 20, 0));
		Driver.Step();
		Assert.Equal(main.transform.position, sky.position);
		Assert.Equal(main.transform.position, mirror.transform.position);
		Assert.Equal(main.transform.rotation, mirror.transform.rotation);

		depthCam.depthTextureMode = DepthTextureMode.None;
		Driver.Send(depth.gameObject, "OnPreRender");
		Assert.Equal(DepthTextureMode.DepthNormals, depthCam.depthTextureMode);
		Assert.Same(depth.Mat, Render(depth));
	}

	[Fact]
	public void TheFlyCamLooksWithTheMouseAndDriftsForward()
	{
		Screen.fullScreen = false;
		FlyCam fly = Make<FlyCam>("FlyCam");
		Driver.MousePosition = new Vector3(90, Screen.height * 0.5f + 20, 0); // 45 degrees of yaw, 10 of pitch
		Driver.Step(10);
		Assert.True(Screen.fullScreen);
		Assert.True((fly.transform.position - Quaternion.Euler(new Vector3(10, 45, 0)) * Vector3.forward).magnitude < 1e-4f);
	}

	[Fact]
	public void ReflectionsMirrorTheirSourcesAndTheDropShadowSwitchesItselfOff()
	{
		Transform boat = Child("Boat", null, new Vector3(3, 4, 0)).transform;
		boat.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
		DynamicReflection wet = Make<DynamicReflection>("BoatReflection");
		wet._Source = boat.gameObject;
		wet.waterHeight = -2f;
		wet.UpdatePos = true;

		Transform man = Child("Man", null, new Vector3(5, 3, 0)).transform;
		man.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		SkinnedMeshRenderer skin = man.gameObject.AddComponent<SkinnedMeshRenderer>();
		Transform armature = Child("Armature", man).transform;
		Transform hip = Child("Hip", armature, Vector3.up).transform;
		Transform root = Child("ManReflection", null).transform, flip = Child("Flip", root).transform;
		ReflectedAnimation copy = Make<ReflectedAnimation>("Armature", Vector3.zero, flip);
		Transform copyHip = Child("Hip", copy.transform).transform;
		copy._SourceArmature = armature;
		copy._sourceRoot = man;
		copy._ourRoot = root;
		copy._reflectNode = flip;
		copy._SourceRenderer = skin;
		copy._OurRenderer = root.gameObject.AddComponent<SkinnedMeshRenderer>();
		copy._type = ReflectedAnimation.ReflectionType.ePlane;
		copy.ReflectionHeight = 1f;
		DropShadow shadow = Make<MeshRenderer>("Shadow").gameObject.AddComponent<DropShadow>();

		hip.localRotation = Quaternion.Euler(new Vector3(30, 0, 0));
		skin.enabled = false;
		Driver.Step();
		Assert.Equal(new Vector3(3, -6, 0), wet.transform.position); // mirrored at y = 0, then down 2
		Assert.Equal(210f, wet.transform.eulerAngles.z, 2);
		Assert.Equal(new Vector3(5, -1, 0), root.position); // y = 3 mirrored in the plane y = 1
		Assert.Equal(man.rotation, root.rotation);
		Assert.Equal(hip.localRotation, copyHip.localRotation);
		Assert.Equal(Vector3.up, copyHip.localPosition);
		Assert.Equal(new Vector3(1, 1, -1), flip.localScale);
		Assert.False(copy._OurRenderer.enabled);
		Assert.False(shadow.gameObject.activeSelf);

		// In a sphere of radius 2 round (5, 0, 0), 3 units out comes back in to 1.
		copy._type = ReflectedAnimation.ReflectionType.eSphere;
		copy.ReflectionCentre = new Vector3(5, 0, 0);
		copy.ReflectionHeight = 2f;
		boat.gameObject.SetActive(false);
		Driver.Step();
		Assert.Equal(new Vector3(5, 1, 0), root.position);
		Assert.False(wet.gameObject.activeSelf);
	}

	[Fact]
	public void HairTrailsItsHeadThroughItsOwnMaterialInstance()
	{
		Material shared = new Material(Shader.Find("Hair")) { name = "Hair" };
		Transform head = Child("Head", null).transform;
		MeshRenderer hairRenderer = Make<MeshRenderer>("Hair");
		hairRenderer.sharedMaterial = shared;
		AltHair hair = hairRenderer.gameObject.AddComponent<AltHair>();
		hair.hairNode = head;
		MeshRenderer coat = Make<MeshRenderer>("Coat");
		coat.sharedMaterial = shared;
		coat.gameObject.AddComponent<ForceMaterialInstance>();
		Driver.Step();
		Assert.NotSame(shared, coat.sharedMaterial);
		Assert.Equal("Hair (Instance)", coat.sharedMaterial.name);

		// A sudden move: the hair's lag point stays just under 0.25 behind the head.
		head.position = new Vector3(10, 0, 0);
		Driver.Step();
		Assert.Equal(head.position, hair.transform.position);
		Assert.Equal(10f - 0.249f, hair.hairMat.GetMatrix("ExtraMat").m03, 4);
		Assert.Equal(0f, shared.GetMatrix("ExtraMat").m03);
		Driver.Step(300);
		Assert.Equal(10f, hair.hairMat.GetMatrix("ExtraMat").m03, 2);
	}

	[Fact]
	public void GrassGrowsOutOfASphereIntoItOrUpFromAPlane()
	{
		MeshFilter Grass(GrassGenerator.GrassType type, Vector3 scale)
		{
			GrassGenerator g = Make<MeshFilter>("Grass").gameObject.AddComponent<GrassGenerator>();
			g.type = type;
			g.MaxGrass = 10;
			g.scale = 20f;
			g.transform.localScale = scale;
			return g.GetComponent<MeshFilter>();
		}
		MeshFilter outward = Grass(GrassGenerator.GrassType.sphere, Vector3.one);
		MeshFilter inward = Grass(GrassGenerator.GrassType.invSphere, Vector3.one);
		MeshFilter field = Grass(GrassGenerator.GrassType.plane, new Vector3(2, 1, 3));
		Driver.Step();

		Vector3[] v = outward.mesh.vertices, w = inward.mesh.vertices;
		Assert.Equal(50, v.Length);
		Assert.Equal(60, outward.mesh.triangles.Length);
		for (int i = 0; i < 50; i += 5)
		{
			Assert.Equal(20f, ((v[i] + v[i + 1]) / 2).magnitude, 3); // blade roots on the sphere
			Assert.InRange(((v[i + 2] + v[i + 3]) / 2).magnitude - 20f, 2.5f, 3.75f);
			Assert.InRange(20f - ((w[i + 2] + w[i + 3]) / 2).magnitude, 2.5f, 3.75f);
			Assert.Equal(v[i + 2], v[i + 4]);
		}
		Assert.Equal(new[] { 0f, 0f, 1f, 1f, 1f }, System.Array.ConvertAll(outward.mesh.colors[..5], c => c.r));

		// Plane blades take six vertices: eight fit in fifty, standing 5 high over x ±10 and z ±15.
		v = field.mesh.vertices;
		for (int i = 0; i < 48; i += 6)
		{
			Vector3 foot = (v[i] + v[i + 3]) / 2;
			Assert.InRange(foot.x, -10f, 10f);
			Assert.InRange(foot.z, -15f, 15f);
			Assert.Equal(5f, v[i + 2].y - v[i].y);
		}
		Assert.Equal(Vector3.zero, v[49]);
		Assert.Equal(Vector3.one, field.transform.localScale);
	}

	[Fact]
	public void GrassMeshGeneratorGivesUpWhenItsRaysFindNoGround()
	{
		// Raycasts hit nothing on the stand-in: every placement misses, the 1001st miss ends the
		// loop and the mesh is left with every blade at the origin.
		GrassMeshGenerator grass = Make<MeshFilter>("Grass").gameObject.AddComponent<GrassMeshGenerator>();
		grass.MaxGrass = 10;
		grass.transform.localScale = new Vector3(2, 1, 2);
		Driver.Step();
		Mesh mesh = grass.GetComponent<MeshFilter>().mesh;
		Assert.All(mesh.vertices, p => Assert.Equal(Vector3.zero, p));
		Assert.Equal(49, mesh.triangles[49]);
		Assert.Equal(Vector3.one, grass.transform.localScale);

		// Grass round a sphere gives up the same way.
		GrassMeshGenerator ball = Make<MeshFilter>("Ball").gameObject.AddComponent<GrassMeshGenerator>();
		ball.type = GrassMeshGenerator.GrassType.sphere;
		ball.MaxGrass = 10;
		Driver.Step();
		Assert.All(ball.GetComponent<MeshFilter>().mesh.vertices, p => Assert.Equal(Vector3.zero, p));
	}

	[Fact]
	public void StarsAndParticlesArePlacedOnTheirShapes()
	{
		GalaxyGenerator galaxy = Make<MeshFilter>("Galaxy").gameObject.AddComponent<GalaxyGenerator>();
		ParticleSphere sphere = Make<MeshFilter>("Sphere").gameObject.AddComponent<ParticleSphere>();
		sphere.galaxySize = 4f;
		// A 3 by 4 rectangle in two 3-4-5 triangles (area 6 each), facing -z.
		Mesh source = new Mesh();
		source.vertices = new[] { new Vector3(1, 1, 0), new Vector3(4, 1, 0), new Vector3(4, 5, 0), new Vector3(1, 5, 0) };
		source.normals = new[] { -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward };
		source.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		ParticleMesh dust = Make<MeshFilter>("Dust").gameObject.AddComponent<ParticleMesh>();
		dust.SourceMesh = source;
		dust._numStars = 120;
		Driver.Step();

		// The galaxy's disc thins as the square of the distance from its centre; brighter along x.
		Vector3[] v = Shown(galaxy).vertices;
		Color[] c = Shown(galaxy).colors;
		Assert.Equal(60000, v.Length);
		bool inDisc = true;
		for (int i = 0; i < v.Length; i += 3)
		{
			float r = new Vector2(v[i].x, v[i].z).magnitude, t = (10f - r) / 10f;
			inDisc &= r <= 10.001f && Mathf.Abs(v[i].y) <= t * t + 1e-4f && v[i + 2] == v[i] && Mathf.Abs(c[i].r - 0.8f * Mathf.Abs(v[i].x)) < 1e-4f;
		}
		Assert.True(inDisc);

		Mesh ball = Shown(sphere);
		Assert.Equal(30000, ball.vertices.Length);
		Assert.All(ball.vertices, p => Assert.Equal(4f, p.magnitude, 3));

		// Ten particles a unit of area, on the mesh's plane, each inside its own triangle (the first 60
		// below the diagonal, the rest right of x = 1), with its normal.
		Mesh made = Shown(dust);
		Vector3[] p0 = made.vertices;
		Assert.Equal(360, p0.Length);
		for (int i = 0; i < p0.Length; i += 3)
		{
			bool own = i < 180 ? 4 * (p0[i].x - 1) >= 3 * (p0[i].y - 1) - 1e-4f : p0[i].x >= 1 - 1e-4f;
			Assert.True(own && p0[i].z == 0 && p0[i].x > 0.4f && p0[i].y > 0.4f, "particle " + i / 3 + " off the mesh: " + p0[i]);
			Assert.Equal(p0[i], p0[i + 1]);
		}
		Assert.All(made.normals, n => Assert.Equal(-Vector3.forward, n));
		dust.Generate();
		Assert.NotSame(made, Shown(dust));
		Assert.NotEqual(p0[0], Shown(dust).vertices[0]);
	}

	[Fact]
	public void FluidSimWritesItsSmokeDensityIntoTheTexture()
	{
		Rigidbody stirrer = Make<Rigidbody>("Stirrer");
		stirrer.useGravity = false;
		stirrer.velocity = new Vector3(30, 0, 0);
		FluidSim fluid = Make<FluidSim>("Smoke");
		Texture2D smoke = fluid._Texture = new Texture2D(64, 64, TextureFormat.RGBA32, false);
		smoke.filterMode = FilterMode.Point;
		fluid.fluidMat = new Material(Shader.Find("Smoke"));
		fluid.VelSource = stirrer.transform;
		Driver.Step(10);
		Assert.Same(smoke, fluid.fluidMat.GetTexture("_MainTex"));
		Assert.Equal(FilterMode.Bilinear, smoke.filterMode);

		// Density is packed over four bytes at 1/512 of its value.
		float Density(int x, int y)
		{
			Color p = smoke.GetPixel(x, y);
			return 512f * (p.r + p.g / 255f + p.b / 65025f + p.a / 16581375f);
		}
		Assert.Equal(0.5f, Density(5, 5), 2); // the starting smoke, away from the stirrer
		int at = 32 + (int)System.Math.Round(stirrer.transform.position.x);
		Assert.True(Density(at, 32) < 0.4f, "smoke at the stirrer: " + Density(at, 32));
	}

	[Fact]
	public void TheRayTracerMarchesItsHeightFieldIntoTheScreenTexture()
	{
		Camera cam = Make<Camera>("Main Camera");
		cam.gameObject.tag = "MainCamera";
		Texture2D heights = new Texture2D(4, 4, TextureFormat.RGB24, false);
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 4; y++) heights.SetPixel(x, y, new Color(0.5f, 0f, 0f)); // 5 high everywhere
		MeshRenderer screen = Make<MeshRenderer>("Screen");
		screen.sharedMaterial = new Material(Shader.Find("Unlit"));
		RayTracer tracer = screen.gameObject.AddComponent<RayTracer>();
		tracer.SourceTexture = heights;
		Driver.Step();
		Texture2D image = tracer.backBuffer;
		Assert.Same(image, screen.sharedMaterial.mainTexture);
		// The image is flipped: its top row looks down and stays inside the field, its bottom row
		// looks up and leaves it after 15 of its 40 samples.
		Assert.Equal(0.5f, image.GetPixel(16, 31).r, 2);
		Assert.Equal(0.5f * 15 / 40, image.GetPixel(16, 0).r, 2);
	}

	[Fact]
	public void ExplosionsBurstAndLandingsKickUpDustWithAFootstep()
	{
		ParticleSystem blast = Make<ParticleSystem>("Explosion");
		blast.gameObject.AddComponent<ParticleEffect>().Trigger(new Vector3(1, 2, 3));
		Assert.Equal(20, blast.EmittedCount);
		Assert.All(blast.Emitted, p =>
		{
			Assert.Equal(new Vector3(1, 2, 3), p.position);
			Assert.True(Mathf.Abs(p.velocity.x) <= 50 && Mathf.Abs(p.velocity.y) <= 50 && p.velocity.z == 0);
			Assert.Equal((0.2f, 2f, (byte)0), (p.size, p.lifetime, p.color.r));
		});

		SoundEffects sounds = Sounds();
		ParticleSystem feet = Make<ParticleSystem>("Feet", new Vector3(4, 0, 0));
		feet.gameObject.AddComponent<ParticleCollisionTrigger>();
		Collider ground = Make<BoxCollider>("Ground"), hook = Make<BoxCollider>("Hook");
		hook.gameObject.layer = LayerMask.NameToLayer("GrabOnly");
		Driver.Step();
		Driver.Send(feet.gameObject, "OnCollisionEnter", new Collision(hook));
		Assert.Equal(0, feet.EmittedCount);
		Driver.Send(feet.gameObject, "OnCollisionEnter", new Collision(ground));
		Assert.True(sounds.FootStepSound.isPlaying);
		Assert.Equal(5, feet.EmittedCount);
		Assert.All(feet.Emitted, p =>
		{
			Assert.InRange(p.position.x, 4f, 4.75f);
			Assert.InRange(p.position.y, 0f, 0.75f);
			Assert.InRange(p.size, 0.5f, 1f);
			Assert.Equal(feet.Emitted[0].velocity, p.velocity);
		});

		// Still touching the ground in the same step: no new burst. After a frame apart, one again.
		Driver.Step();
		Driver.Send(feet.gameObject, "OnCollisionStay", new Collision(ground));
		Driver.Send(feet.gameObject, "OnCollisionEnter", new Collision(ground));
		Assert.Equal(5, feet.EmittedCount);
		Driver.Step();
		Driver.Send(feet.gameObject, "OnCollisionEnter", new Collision(ground));
		Assert.Equal(10, feet.EmittedCount);
	}
}
