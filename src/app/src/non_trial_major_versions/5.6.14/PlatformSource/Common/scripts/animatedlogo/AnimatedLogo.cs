/*
 * Builds the animated logo as a tree of CompositionSequence and CompositionElement objects. Create
 * picks the Russian or the default layout from the current language, adds an optional edition
 * caption, and centres the root on screen. Each layout method makes a cyclic 1024x768 sequence,
 * fills it with sub-sequences or sprite elements built by the other methods, gives each child an
 * Animator lifetime and keyframes, and starts playback before returning. Every builder keeps a
 * local z counter that starts at -1, hands it to each new child, then steps it down past that
 * child's nested elements. The default dreamscapes builder makes its sand layers through a helper
 * fed by SandSeqData; the Russian one writes them out inline.
 */
using UnityEngine;

public class AnimatedLogo
{
	/// <summary>
	/// Returns a fully built and already playing root sequence; the caller only has to place it in
	/// the scene.
	/// </summary>
	public static CompositionSequence Create()
	{
		// Any language other than RU gets the default layout, so only the Russian locale uses the
		// dreamscapes_ru texture and its shifted positions.
		CompositionSequence compositionSequence = (Localization.currentLanguage != Localization.Language.RU) ? AnimatedLogo.CreateCompositionLogo() : AnimatedLogo.CreateCompositionLogoRU();
        compositionSequence.name = "animated_logo";
		// The caption is parented before the hot spot and position are set, so it moves with the
		// logo as a child.
		AnimatedLogo.CreateCETextIfNeeded(compositionSequence.transform);
		// The hot spot comes from the sequence's own size; for the 1024x768 layouts it is (512,
		// 384), the centre of the frame.
		compositionSequence.hotSpot = new Vector2(compositionSequence.width / 2f, compositionSequence.height / 2f);
		compositionSequence.pos = new Vector2((float)(App.ScreenWidth / 2), (float)(App.ScreenHeight / 2));
		// A fixed z of -300 for the root; the children's z values, counted down from -1, are set
		// relative to it.
		compositionSequence.z = -300f;
		compositionSequence.manualUpdate = false;
		// Runs last, once hotSpot and pos hold their final values.
		compositionSequence.CorrectChildPosForHotSpot();
		return compositionSequence;
	}

	/// <summary>
	/// Adds the caption only when the collector's edition flag is on and the no-title flag is off;
	/// otherwise the logo gets no text child.
	/// </summary>
	private static void CreateCETextIfNeeded(Transform parent)
	{
		if (App.COLLECTORS_EDITION && !App.NO_CE_TITLE)
		{
			GameObject gameObject = new GameObject("CE_text");
			gameObject.transform.parent = parent;
			// Local offset from the logo root, so the caption follows the logo's position and hot
			// spot.
			gameObject.transform.localPosition = new Vector3(40f, -95f, -20f);
			gameObject.transform.localScale = Vector3.one;
			TextMesh textMesh = gameObject.AddComponent<TextMesh>();
			// The caption text comes from the localization table, so it matches whichever layout
			// Create picked.
			textMesh.text = Localization.GetString("premium_edition");
			textMesh.font = (Resources.Load("gui/font/psicopatologia") as Font);
			textMesh.anchor = TextAnchor.MiddleCenter;
			textMesh.alignment = TextAlignment.Center;
			textMesh.characterSize = 8f;
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.castShadows = true;
			meshRenderer.receiveShadows = true;
			// Reading Renderer.material hands back a per-renderer material instance in Unity, so
			// the tint on the next line does not recolour the font's shared material.
			meshRenderer.material = textMesh.font.material;
			meshRenderer.material.color = new Color32(223, 221, 98, byte.MaxValue);
		}
	}

	/// <summary>
	/// Default layout with three 1024x768 sub-sequences: sandman first, then the dreamscapes title,
	/// then the 1-second dreamcatcher loop. Each child is added at the next lower z.
	/// </summary>
	private static CompositionSequence CreateCompositionLogo()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 4f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
		compositionElement = AnimatedLogo.CreateCompositionanimation_sandman();
		compositionElement.name = "animation_sandman_3";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		// Moves z down by one more than the number of CompositionElements the child reports, so
		// the next sibling's range stays clear of this child's. If the child reports none, z steps
		// from -1 to -2.
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        // Hot spot and position are both the centre of the 1024x768 frame, so the child
        // sub-sequence lines up exactly with its parent.
        compositionElement.hotSpot = new Vector2(512f, 384f);
		compositionElement.pos = new Vector2(512f, 384f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		// A lifetime of 0 to 4 seconds matches the parent's 4-second duration, so the child is
		// live for the whole cycle.
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateCompositionanimation_dreamscapes();
		compositionElement.name = "animation_Dreamscapes_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        compositionElement.hotSpot = new Vector2(512f, 384f);
		compositionElement.pos = new Vector2(512f, 384f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateCompositionanimation_dreamcatcher();
        compositionElement.name = "animation_lovets_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        compositionElement.hotSpot = new Vector2(512f, 384f);
		compositionElement.pos = new Vector2(512f, 384f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		// This child runs on a 1-second lifetime inside the 4-second parent; the defined flag is
		// cleared right after SetLifeTime sets it.
		animator.SetLifeTime(0f, 1f);
		animator.m_lifeTimeDefined = false;
		animator.Play();
		// The root plays only after all its children are attached and their animators started.
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Builds a 1-second cyclic sub-sequence: an animated sprite-sheet layer with a static rope
	/// layer added after it.
	/// </summary>
	private static CompositionSequence CreateCompositionanimation_dreamcatcher()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 1f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
        // The bracketed range in the resource name marks a numbered frame set, and framesCount
        // below must agree with it (00 to 19 gives 20).
        compositionElement = CompositionElement.Create("animated_logo/texture/lovets_[00-19]");
        compositionElement.name = "lovets_00_19_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		// 20 frames in a 6x4 grid of 24 cells, so the last 4 cells are never shown. At 20 FPS one
		// pass takes exactly 1 second, the same as the sequence duration, so the loop restarts in
		// step.
		compositionElement.framesCount = 20;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 20f;
		compositionElement.colsCount = 6;
		compositionElement.rowsCount = 4;
		compositionElement.width = 165f;
		compositionElement.height = 240f;
		// The hot spot is half of the 165x240 frame, so position and scale act about the frame
		// centre.
		compositionElement.hotSpot = new Vector2(82.5f, 120f);
		// Resize runs after the hot spot is set and before pos; every element in this class keeps
		// this order.
		compositionElement.Resize();
		compositionElement.pos = new Vector2(312.75f, 316f);
		// At a scale of 0.496 the 165x240 frame is drawn at about 82x119.
		compositionElement.scale = new Vector2(0.496f, 0.496f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 1f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/rope");
		compositionElement.name = "rope_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        // The rope is a single static texture with no frame count and no keyframes, so it only
        // lives for the 0 to 1 second lifetime.
        compositionElement.hotSpot = new Vector2(8f, 31.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(314.75f, 383.25f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 1f);
		animator.Play();
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Builds the 4-second sandman sub-sequence: a base sandman layer, an additive copy whose
	/// opacity pulses, and a radial glow that sweeps across.
	/// </summary>
	public static CompositionSequence CreateCompositionanimation_sandman()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 4f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
        // Given an explicit 318x63 size; the hot spot (159, 31.5) below is exactly half of it.
        compositionElement = CompositionElement.Create("animated_logo/texture/sandman", new Vector2(318f, 63f));
        compositionElement.name = "sandman_3";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.hotSpot = new Vector2(159f, 31.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(552f, 335.5f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
        // A second copy at the same hot spot and position, drawn over the base layer to brighten
        // it.
        compositionElement = CompositionElement.Create("animated_logo/texture/sandman");
        compositionElement.name = "sandman_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		// The shader is looked up by name and set on the element's shared material, so this copy
		// is drawn with the additive sprite shader.
		compositionElement.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");
		compositionElement.hotSpot = new Vector2(159f, 31.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(552f, 335.5f);
		// Starts fully transparent, matching the first opacity key at time 0.
		compositionElement.opacity = 0f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		// Opacity trace: 0 at 0s, up to 0.29 at 1.267s, back to 0 at 2.533s, a smaller 0.12 at
		// 3.233s, and 0 again at 3.967s. Ending at 0 just before the 4-second cycle restarts means
		// the loop wraps without a visible jump.
		animator.SetKey(Animator.Trace.Opacity, 0f, 0f);
		animator.SetKey(Animator.Trace.Opacity, 1.267f, 0.29f);
		animator.SetKey(Animator.Trace.Opacity, 2.533f, 0f);
		animator.SetKey(Animator.Trace.Opacity, 3.233f, 0.12f);
		animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/radial_glow");
        compositionElement.name = "radial_glow_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");
		compositionElement.hotSpot = new Vector2(48.5f, 49.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(313f, 333f);
		// Stretched unevenly, 4.155 wide by 1.586 high, giving a broad flat glow.
		compositionElement.scale = new Vector2(4.155f, 1.586f);
		compositionElement.opacity = 0f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		// The glow is only live between 0.833s and 2.367s of each 4-second cycle.
		animator.SetLifeTime(0.833f, 2.367f);
		// Between these two keys it moves 457 px to the right over 1.534s, about 298 px per
		// second, at a fixed height.
		animator.SetKey(Animator.Trace.Position, 0.833f, new Vector2(313f, 333f));
		animator.SetKey(Animator.Trace.Position, 2.367f, new Vector2(770f, 333f));
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0f);
		// Opacity ramps from 0 to 0.39, holds from 1.5s to 1.7s, and then fades back to 0 exactly
		// when the lifetime ends at 2.367s.
		animator.SetKey(Animator.Trace.Opacity, 1.5f, 0.39f);
		animator.SetKey(Animator.Trace.Opacity, 1.7f, 0.39f);
		animator.SetKey(Animator.Trace.Opacity, 2.367f, 0f);
		animator.Play();
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Creates one animated sand layer from a SandSeqData and attaches it to data.parent. elZ is
	/// taken by ref so the caller's z counter moves past this layer, just like the inline pattern.
	/// The Animator is left to the caller.
	/// </summary>
	private static CompositionElement CreateSandLongSeq(AnimatedLogo.SandSeqData data, ref float elZ)
	{
		CompositionElement compositionElement = null;
		compositionElement = CompositionElement.Create("animated_logo/texture/" + data.textureName);
		compositionElement.name = data.layerName;
		compositionElement.transform.parent = data.parent;
		compositionElement.z = elZ;
		elZ -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		// 96 frames at 24 FPS is exactly 4 seconds, the same as the parent's cycle, so the sand
		// loop stays in step with the other layers.
		compositionElement.FPS = 24f;
		// Grid size is derived by integer division of sheet size by frame size. For sand_long,
		// 828/46 = 18 columns and 876/146 = 6 rows, 108 cells for 96 frames. For sand_wide,
		// 1044/87 = 12 and 1032/129 = 8, exactly 96. A sheet size that is not a multiple of the
		// frame size is truncated here.
		compositionElement.colsCount = data.originalTextureWidth / data.FrameWidth;
		compositionElement.rowsCount = data.originalTextureHeight / data.FrameHeight;
		// Width and height are set after FitToFrame, so whatever FitToFrame produced is replaced
		// by the frame size from data.
		compositionElement.FitToFrame();
		compositionElement.width = (float)data.FrameWidth;
		compositionElement.height = (float)data.FrameHeight;
		compositionElement.hotSpot = data.hotSpot;
		compositionElement.Resize();
		compositionElement.pos = data.position;
		compositionElement.scale = data.scale;
		return compositionElement;
	}

	/// <summary>
	/// Builds the default 4-second dreamscapes sub-sequence: five looping sand layers through the
	/// helper, then the title texture and an additive copy whose opacity pulses.
	/// </summary>
	public static CompositionSequence CreateCompositionanimation_dreamscapes()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 4f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
		// Only this layer uses the sand_long sheet; the following four reuse sand_wide at other
		// positions and scales.
		compositionElement = AnimatedLogo.CreateSandLongSeq(new AnimatedLogo.SandSeqData
		{
			textureName = "sand_long_[00-95]",
			layerName = "sand_long_00_95_7",
			position = new Vector2(255f, 374f),
			hotSpot = new Vector2(23f, 73f),
			scale = Vector2.one,
			parent = compositionSequence.transform,
			FrameWidth = 46,
			FrameHeight = 146,
			originalTextureWidth = 828,
			originalTextureHeight = 876
		}, ref z);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateSandLongSeq(new AnimatedLogo.SandSeqData
		{
			textureName = "sand_wide_[00-95]",
			layerName = "sand_wide_00_95_6",
			position = new Vector2(303.5f, 402.5f),
			hotSpot = new Vector2(43.5f, 64.5f),
			scale = Vector2.one,
			parent = compositionSequence.transform,
			FrameWidth = 87,
			FrameHeight = 129,
			originalTextureWidth = 1044,
			originalTextureHeight = 1032
		}, ref z);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		// Same sheet and frame geometry as the previous layer; only the layer name, position and
		// non-uniform scale change.
		compositionElement = AnimatedLogo.CreateSandLongSeq(new AnimatedLogo.SandSeqData
		{
			textureName = "sand_wide_[00-95]",
			layerName = "sand_wide_00_95_5",
			position = new Vector2(368.5f, 367.5f),
			hotSpot = new Vector2(43.5f, 64.5f),
			scale = new Vector2(0.724f, 0.783f),
			parent = compositionSequence.transform,
			FrameWidth = 87,
			FrameHeight = 129,
			originalTextureWidth = 1044,
			originalTextureHeight = 1032
		}, ref z);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateSandLongSeq(new AnimatedLogo.SandSeqData
		{
			textureName = "sand_wide_[00-95]",
			layerName = "sand_wide_00_95_4",
			position = new Vector2(734f, 370f),
			hotSpot = new Vector2(43.5f, 64.5f),
			scale = new Vector2(0.816f, 1.155f),
			parent = compositionSequence.transform,
			FrameWidth = 87,
			FrameHeight = 129,
			originalTextureWidth = 1044,
			originalTextureHeight = 1032
		}, ref z);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateSandLongSeq(new AnimatedLogo.SandSeqData
		{
			textureName = "sand_wide_[00-95]",
			layerName = "sand_wide_00_95_3",
			position = new Vector2(785f, 348.5f),
			hotSpot = new Vector2(43.5f, 64.5f),
			scale = new Vector2(0.563f, 1.062f),
			parent = compositionSequence.transform,
			FrameWidth = 87,
			FrameHeight = 129,
			originalTextureWidth = 1044,
			originalTextureHeight = 1032
		}, ref z);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		// The title is drawn twice at the same hot spot and position: this plain base, then an
		// additive copy over it.
		compositionElement = CompositionElement.Create("animated_logo/texture/dreamscapes");
        compositionElement.name = "dreamscapes_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.hotSpot = new Vector2(285.5f, 64f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(528.5f, 416f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/dreamscapes");
        compositionElement.name = "dreamscapes_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		// As with the sandman copy, the shader is looked up by name and set on the shared
		// material, so this copy is drawn additively over the base.
		compositionElement.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");
		compositionElement.hotSpot = new Vector2(285.5f, 64f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(528.5f, 416f);
		compositionElement.opacity = 0f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		// Opacity trace: 0, then 0.3 at 1s, 0.12 at 2s, 0.16 at 3.067s, and 0 at 3.967s, so the
		// cycle again ends transparent just before 4 seconds.
		animator.SetKey(Animator.Trace.Opacity, 0f, 0f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.3f);
		animator.SetKey(Animator.Trace.Opacity, 2f, 0.12f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 0.16f);
		animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
		animator.Play();
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Russian layout with two children: the Russian dreamscapes sub-sequence and the shared
	/// dreamcatcher loop. It has no sandman part.
	/// </summary>
	public static CompositionSequence CreateCompositionLogoRU()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 4f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
		compositionElement = AnimatedLogo.CreateCompositionanimation_dreamscapesRU();
        compositionElement.name = "animation_Dreamscapes_5";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        compositionElement.hotSpot = new Vector2(512f, 384f);
		// Placed at (545, 349) rather than the centre (512, 384), so the whole 1024x768 child is
		// shifted 33 px right and 35 px up.
		compositionElement.pos = new Vector2(545f, 349f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = AnimatedLogo.CreateCompositionanimation_dreamcatcher();
		compositionElement.name = "animation_lovets_4";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
        compositionElement.hotSpot = new Vector2(512f, 384f);
		// The dreamcatcher loop sits 1 px left and 12 px lower than centre, unlike the default
		// layout which centres it.
		compositionElement.pos = new Vector2(511f, 396f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 1f);
		// Same lifetime handling as the default layout: a 1-second lifetime with the defined flag
		// cleared right after.
		animator.m_lifeTimeDefined = false;
		animator.Play();
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Russian dreamscapes builder: seven inline sand layers and two copies of the Russian title
	/// texture. Positions and scales differ from the default, and the sand geometry is written out
	/// instead of passed through the helper.
	/// </summary>
	public static CompositionSequence CreateCompositionanimation_dreamscapesRU()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.duration = 4f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float z = -1f;
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_long_[00-95]");
        compositionElement.name = "sand_long_00_95_9";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		// The hard-coded 18x6 grid is the same one the helper computes for sand_long (828/46,
		// 876/146).
		compositionElement.colsCount = 18;
		compositionElement.rowsCount = 6;
		// Unlike the helper, width and height are not set after FitToFrame, so the size is
		// whatever FitToFrame leaves.
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(23f, 73f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(213f, 396.5f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_8";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		// 12x8 gives exactly 96 cells for the 96 frames; all six sand_wide layers below use the
		// same grid.
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(290f, 446f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_7";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(350.5f, 430.5f);
		// Four sand_wide layers in this builder share the 0.724 by 0.783 scale, while the last two
		// use their own.
		compositionElement.scale = new Vector2(0.724f, 0.783f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_6";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(443.5f, 354.5f);
		compositionElement.scale = new Vector2(0.724f, 0.783f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_5";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(605.5f, 357.5f);
		compositionElement.scale = new Vector2(0.724f, 0.783f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_4";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(752f, 383f);
		compositionElement.scale = new Vector2(0.816f, 1.155f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/sand_wide_[00-95]");
        compositionElement.name = "sand_wide_00_95_3";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.framesCount = 96;
		compositionElement.autoPlayType = ChangeType.StartToEndCycled;
		compositionElement.FPS = 24f;
		compositionElement.colsCount = 12;
		compositionElement.rowsCount = 8;
		compositionElement.FitToFrame();
		compositionElement.hotSpot = new Vector2(43.5f, 64.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(702.5f, 400f);
		compositionElement.scale = new Vector2(0.471f, 1.062f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/dreamscapes_ru");
        compositionElement.name = "dreamscapes_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		// The Russian title uses a larger hot spot than the default title (394.5, 190.5 against
		// 285.5, 64), so a different anchor point lands on the shared position.
		compositionElement.hotSpot = new Vector2(394.5f, 190.5f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(528.5f, 416f);
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 4f);
		animator.Play();
		compositionElement = CompositionElement.Create("animated_logo/texture/dreamscapes_ru");
        compositionElement.name = "dreamscapes_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = z;
		z -= compositionElement.GetObjects<CompositionElement>(true).Count + 1;
		compositionElement.renderer.sharedMaterial.shader = Shader.Find("evnodor/Sprites/Additive");
		compositionElement.hotSpot = new Vector2(394.5f, 190.5f);
		compositionElement.Resize();
		// The additive copy sits 1 px higher than the base title at y 416, so the two layers do
		// not line up exactly.
		compositionElement.pos = new Vector2(528.5f, 415f);
		compositionElement.opacity = 0f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		// Same opacity trace as the default additive title, ending at 0 just before the 4-second
		// cycle wraps.
		animator.SetLifeTime(0f, 4f);
		animator.SetKey(Animator.Trace.Opacity, 0f, 0f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.3f);
		animator.SetKey(Animator.Trace.Opacity, 2f, 0.12f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 0.16f);
		animator.SetKey(Animator.Trace.Opacity, 3.967f, 0f);
		animator.Play();
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Holds the settings CreateSandLongSeq reads for one sand layer: resource name, layer name,
	/// placement, parent, and sprite-sheet geometry.
	/// </summary>
	private class SandSeqData
	{
		/// <summary>
		/// Appended to the animated_logo/texture/ resource folder when the element is created.
		/// </summary>
		public string textureName;

		public string layerName;

		public Vector2 position;

		public Vector2 hotSpot;

		public Vector2 scale;

		/// <summary>
		/// The created element is parented here; the default dreamscapes builder passes its own
		/// sequence transform.
		/// </summary>
		public Transform parent;

		/// <summary>
		/// Frame size in pixels. It becomes the element's width and height, and divides the sheet
		/// size to give the grid.
		/// </summary>
		public int FrameWidth;

		public int FrameHeight;

		/// <summary>
		/// Sheet size in pixels. It should be a whole multiple of the frame size, because the
		/// division into columns and rows is an integer division.
		/// </summary>
		public int originalTextureWidth;

		public int originalTextureHeight;
	}
}
