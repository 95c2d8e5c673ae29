/*
 * Teaches the ES2 save system to write and read several Unity components and two game components,
 * each through an ES2Type subclass bound to its component type by the base constructor. Write
 * emits chosen properties in a fixed order, and the two-argument Read consumes them in that same
 * order with matching types, so both lists must change together or every later value is misread.
 * The one-argument Read obtains a component through GetOrCreate and fills it through the
 * two-argument Read.
 */
using System;
using PROJECT.Scripts;
using UnityEngine;

public class ES2UserType_UnityEngineAudioSource : ES2Type
{
	/// <summary>
	/// Writes 25 values; this order is the saved layout, and Read below must take them back in
	/// exactly this sequence.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		AudioSource audiosource = (AudioSource)obj;
		writer.Write (audiosource.volume);
		writer.Write (audiosource.pitch);
		// Both time in seconds and timeSamples are stored; since Read sets timeSamples right after
		// time, the sample position decides the final playback point.
		writer.Write (audiosource.time);
		writer.Write (audiosource.timeSamples);
		writer.Write (audiosource.loop);
		writer.Write (audiosource.ignoreListenerVolume);
		writer.Write (audiosource.playOnAwake);
		writer.Write (audiosource.ignoreListenerPause);
		writer.Write (audiosource.velocityUpdateMode);
		writer.Write (audiosource.panStereo);
		writer.Write (audiosource.spatialBlend);
		writer.Write (audiosource.spatialize);
		writer.Write (audiosource.spatializePostEffects);
		writer.Write (audiosource.reverbZoneMix);
		writer.Write (audiosource.bypassEffects);
		writer.Write (audiosource.bypassListenerEffects);
		writer.Write (audiosource.bypassReverbZones);
		writer.Write (audiosource.dopplerLevel);
		writer.Write (audiosource.spread);
		writer.Write (audiosource.priority);
		writer.Write (audiosource.mute);
		writer.Write (audiosource.minDistance);
		writer.Write (audiosource.maxDistance);
		writer.Write (audiosource.rolloffMode);
		writer.Write (audiosource.enabled);
	}

	public override object Read (ES2Reader reader)
	{
		// Shared by every type here: obtain the target, then delegate to the two-argument Read so
		// both entry points read the same layout.
		AudioSource audiosource = ES2Type.GetOrCreate<AudioSource>();
		Read (reader, audiosource);
		return audiosource;
	}

	public override void Read (ES2Reader reader, object c)
	{
		AudioSource audiosource = (AudioSource)c;
		// Each Read<T> type must match what Write produced, for example timeSamples and priority
		// as Int32, the rest as Single, Boolean or the two audio enums.
		audiosource.volume = reader.Read<System.Single> ();
		audiosource.pitch = reader.Read<System.Single> ();
		audiosource.time = reader.Read<System.Single> ();
		audiosource.timeSamples = reader.Read<System.Int32> ();
		audiosource.loop = reader.Read<System.Boolean> ();
		audiosource.ignoreListenerVolume = reader.Read<System.Boolean> ();
		audiosource.playOnAwake = reader.Read<System.Boolean> ();
		audiosource.ignoreListenerPause = reader.Read<System.Boolean> ();
		audiosource.velocityUpdateMode = reader.Read<UnityEngine.AudioVelocityUpdateMode> ();
		audiosource.panStereo = reader.Read<System.Single> ();
		audiosource.spatialBlend = reader.Read<System.Single> ();
		audiosource.spatialize = reader.Read<System.Boolean> ();
		audiosource.spatializePostEffects = reader.Read<System.Boolean> ();
		audiosource.reverbZoneMix = reader.Read<System.Single> ();
		audiosource.bypassEffects = reader.Read<System.Boolean> ();
		audiosource.bypassListenerEffects = reader.Read<System.Boolean> ();
		audiosource.bypassReverbZones = reader.Read<System.Boolean> ();
		audiosource.dopplerLevel = reader.Read<System.Single> ();
		audiosource.spread = reader.Read<System.Single> ();
		audiosource.priority = reader.Read<System.Int32> ();
		audiosource.mute = reader.Read<System.Boolean> ();
		audiosource.minDistance = reader.Read<System.Single> ();
		audiosource.maxDistance = reader.Read<System.Single> ();
		audiosource.rolloffMode = reader.Read<UnityEngine.AudioRolloffMode> ();
		// enabled is restored last, after every other audio property has been applied.
		audiosource.enabled = reader.Read<System.Boolean> ();
	}

	/// <summary>
	/// Passing the component type to the base constructor is what ties this serializer to
	/// AudioSource.
	/// </summary>
	public ES2UserType_UnityEngineAudioSource () : base (typeof (UnityEngine.AudioSource))
	{
		
	}
}
public class ES2UserType_UnityEngineCharacterController : ES2Type
{
	/// <summary>
	/// Writes 12 values; the two-argument Read mirrors this order.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		CharacterController charactercontroller = (CharacterController)obj;
		writer.Write(charactercontroller.radius);
		writer.Write(charactercontroller.height);
		// center is the one Vector3 here and is read back as Vector3; the rest are floats and
		// booleans.
		writer.Write(charactercontroller.center);
		writer.Write(charactercontroller.slopeLimit);
		writer.Write(charactercontroller.stepOffset);
		writer.Write(charactercontroller.skinWidth);
		writer.Write(charactercontroller.minMoveDistance);
		writer.Write(charactercontroller.detectCollisions);
		writer.Write(charactercontroller.enableOverlapRecovery);
		writer.Write(charactercontroller.enabled);
		// isTrigger and contactOffset come from the Collider base class and are written after
		// enabled.
		writer.Write(charactercontroller.isTrigger);
		writer.Write (charactercontroller.contactOffset);
	}

	public override object Read (ES2Reader reader)
	{
		CharacterController charactercontroller = ES2Type.GetOrCreate<CharacterController>();
		Read (reader, charactercontroller);
		return charactercontroller;
	}

	public override void Read (ES2Reader reader, object c)
	{
		CharacterController charactercontroller = (CharacterController)c;
		// Reads in Write's order, so enabled is set before isTrigger and contactOffset are
		// restored.
		charactercontroller.radius = reader.Read<System.Single> ();
		charactercontroller.height = reader.Read<System.Single> ();
		charactercontroller.center = reader.Read<UnityEngine.Vector3>();
		charactercontroller.slopeLimit = reader.Read<System.Single>();
		charactercontroller.stepOffset = reader.Read<System.Single>();
		charactercontroller.skinWidth = reader.Read<System.Single>();
		charactercontroller.minMoveDistance = reader.Read<System.Single>();
		charactercontroller.detectCollisions = reader.Read<System.Boolean>();
		charactercontroller.enableOverlapRecovery = reader.Read<System.Boolean>();
		charactercontroller.enabled = reader.Read<System.Boolean>();
		charactercontroller.isTrigger = reader.Read<System.Boolean>();
		charactercontroller.contactOffset = reader.Read<System.Single> ();
	}

	public ES2UserType_UnityEngineCharacterController () : base (typeof (UnityEngine.CharacterController))
	{
		
	}
}
public class ES2UserType_UnityEngineMeshFilter : ES2Type
{
	public override void Write (object obj, ES2Writer writer)
	{
		MeshFilter meshfilter = (MeshFilter)obj;
	}

	public override object Read (ES2Reader reader)
	{
		MeshFilter meshfilter = ES2Type.GetOrCreate<MeshFilter>();
		Read (reader, meshfilter);
		return meshfilter;
	}

	/// <summary>
	/// Consumes no values, mirroring Write, which emits none.
	/// </summary>
	public override void Read (ES2Reader reader, object c)
	{
		MeshFilter meshfilter = (MeshFilter)c;
	}

	public ES2UserType_UnityEngineMeshFilter () : base (typeof (UnityEngine.MeshFilter))
	{
		
	}
}
public class ES2UserType_UnityEngineMeshRenderer : ES2Type
{
	/// <summary>
	/// Writes 12 values covering enable state, shadows, lightmap indices and scale-offsets, motion
	/// vectors, probe usage and sorting.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		MeshRenderer meshrenderer = (MeshRenderer)obj;
		writer.Write(meshrenderer.enabled);
		writer.Write(meshrenderer.shadowCastingMode);
		writer.Write(meshrenderer.receiveShadows);
		writer.Write(meshrenderer.lightmapIndex);
		writer.Write(meshrenderer.realtimeLightmapIndex);
		// The two Vector4 scale-offsets sit on either side of motionVectorGenerationMode, so Read
		// must take lightmapScaleOffset, then the mode, then realtimeLightmapScaleOffset.
		writer.Write (meshrenderer.lightmapScaleOffset);
		writer.Write(meshrenderer.motionVectorGenerationMode);
		writer.Write (meshrenderer.realtimeLightmapScaleOffset);
		writer.Write(meshrenderer.lightProbeUsage);
		writer.Write(meshrenderer.reflectionProbeUsage);
		writer.Write(meshrenderer.sortingLayerID);
		writer.Write (meshrenderer.sortingOrder);
	}

	public override object Read (ES2Reader reader)
	{
		MeshRenderer meshrenderer = ES2Type.GetOrCreate<MeshRenderer>();
		Read (reader, meshrenderer);
		return meshrenderer;
	}

	public override void Read (ES2Reader reader, object c)
	{
		MeshRenderer meshrenderer = (MeshRenderer)c;
		// Unlike the other types here, enabled comes first, so the renderer is toggled before its
		// settings are restored.
		meshrenderer.enabled = reader.Read<System.Boolean>();
		// The shadow and probe enums come from UnityEngine.Rendering and must be read as those
		// same enum types.
		meshrenderer.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
		meshrenderer.receiveShadows = reader.Read<System.Boolean>();
		meshrenderer.lightmapIndex = reader.Read<System.Int32>();
		meshrenderer.realtimeLightmapIndex = reader.Read<System.Int32>();
		meshrenderer.lightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		meshrenderer.motionVectorGenerationMode = reader.Read<UnityEngine.MotionVectorGenerationMode>();
		meshrenderer.realtimeLightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		meshrenderer.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
		meshrenderer.reflectionProbeUsage = reader.Read<UnityEngine.Rendering.ReflectionProbeUsage>();
		meshrenderer.sortingLayerID = reader.Read<System.Int32>();
		meshrenderer.sortingOrder = reader.Read<System.Int32>();
	}

	public ES2UserType_UnityEngineMeshRenderer () : base (typeof (UnityEngine.MeshRenderer))
	{
		
	}
}
public class ES2UserType_UnityEngineRigidbody : ES2Type
{
	/// <summary>
	/// Writes 22 values mixing Vector3, Quaternion, float, bool, int and enum types; any change
	/// here shifts every later field on read.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		Rigidbody rigidbody = (Rigidbody)obj;
		writer.Write(rigidbody.velocity);
		writer.Write(rigidbody.angularVelocity);
		writer.Write(rigidbody.drag);
		writer.Write(rigidbody.angularDrag);
		writer.Write(rigidbody.mass);
		writer.Write(rigidbody.useGravity);
		writer.Write(rigidbody.maxDepenetrationVelocity);
		writer.Write(rigidbody.isKinematic);
		writer.Write(rigidbody.freezeRotation);
		writer.Write(rigidbody.constraints);
		writer.Write(rigidbody.collisionDetectionMode);
		// centerOfMass, inertiaTensorRotation and inertiaTensor are stored as plain values, so
		// restoring them assigns them explicitly on the body.
		writer.Write(rigidbody.centerOfMass);
		writer.Write(rigidbody.inertiaTensorRotation);
		writer.Write(rigidbody.inertiaTensor);
		writer.Write(rigidbody.detectCollisions);
		// position and rotation are the body's own pose, written after the physics settings.
		writer.Write(rigidbody.position);
		writer.Write(rigidbody.rotation);
		writer.Write(rigidbody.interpolation);
		writer.Write(rigidbody.solverIterations);
		writer.Write(rigidbody.solverVelocityIterations);
		writer.Write(rigidbody.sleepThreshold);
		writer.Write (rigidbody.maxAngularVelocity);
	}

	public override object Read (ES2Reader reader)
	{
		Rigidbody rigidbody = ES2Type.GetOrCreate<Rigidbody>();
		Read (reader, rigidbody);
		return rigidbody;
	}

	public override void Read (ES2Reader reader, object c)
	{
		Rigidbody rigidbody = (Rigidbody)c;
		// Reads 22 values in Write's order; vector and quaternion fields must keep those types or
		// later values are misaligned.
		rigidbody.velocity = reader.Read<UnityEngine.Vector3>();
		rigidbody.angularVelocity = reader.Read<UnityEngine.Vector3>();
		rigidbody.drag = reader.Read<System.Single>();
		rigidbody.angularDrag = reader.Read<System.Single>();
		rigidbody.mass = reader.Read<System.Single>();
		rigidbody.useGravity = reader.Read<System.Boolean>();
		rigidbody.maxDepenetrationVelocity = reader.Read<System.Single>();
		rigidbody.isKinematic = reader.Read<System.Boolean>();
		rigidbody.freezeRotation = reader.Read<System.Boolean>();
		rigidbody.constraints = reader.Read<UnityEngine.RigidbodyConstraints>();
		rigidbody.collisionDetectionMode = reader.Read<UnityEngine.CollisionDetectionMode>();
		rigidbody.centerOfMass = reader.Read<UnityEngine.Vector3>();
		rigidbody.inertiaTensorRotation = reader.Read<UnityEngine.Quaternion>();
		rigidbody.inertiaTensor = reader.Read<UnityEngine.Vector3>();
		rigidbody.detectCollisions = reader.Read<System.Boolean>();
		// The pose is assigned through the Rigidbody rather than the Transform, after mass,
		// constraints and inertia are already set.
		rigidbody.position = reader.Read<UnityEngine.Vector3>();
		rigidbody.rotation = reader.Read<UnityEngine.Quaternion>();
		rigidbody.interpolation = reader.Read<UnityEngine.RigidbodyInterpolation>();
		rigidbody.solverIterations = reader.Read<System.Int32>();
		rigidbody.solverVelocityIterations = reader.Read<System.Int32>();
		rigidbody.sleepThreshold = reader.Read<System.Single>();
		rigidbody.maxAngularVelocity = reader.Read<System.Single>();
	}

	public ES2UserType_UnityEngineRigidbody () : base (typeof (UnityEngine.Rigidbody))
	{
		
	}
}

public class ES2UserType_CharacterStats : ES2Type
{
	/// <summary>
	/// Writes five floats and then barIsFull and enabled, in that order.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		CharacterStats characterstats = (CharacterStats)obj;
		writer.Write (characterstats.hungerSpeed);
		writer.Write (characterstats.thirstSpeed);
		writer.Write (characterstats.deathSpeed);
		writer.Write (characterstats.expToLvl);
		writer.Write (characterstats.expMult);
		writer.Write (characterstats.barIsFull);
		writer.Write (characterstats.enabled);
	}

	public override object Read (ES2Reader reader)
	{
		CharacterStats characterstats = ES2Type.GetOrCreate<CharacterStats>();
		Read (reader, characterstats);
		return characterstats;
	}

	public override void Read (ES2Reader reader, object c)
	{
		CharacterStats characterstats = (CharacterStats)c;
		// All five rates are read as Single, so the matching CharacterStats fields must stay
		// floats for the layout to hold.
		characterstats.hungerSpeed = reader.Read<System.Single> ();
		characterstats.thirstSpeed = reader.Read<System.Single> ();
		characterstats.deathSpeed = reader.Read<System.Single> ();
		characterstats.expToLvl = reader.Read<System.Single> ();
		characterstats.expMult = reader.Read<System.Single> ();
		characterstats.barIsFull = reader.Read<System.Boolean> ();
		// enabled is restored last, after the stat values.
		characterstats.enabled = reader.Read<System.Boolean> ();
	}

	public ES2UserType_CharacterStats () : base (typeof (CharacterStats))
	{
		
	}
}
public class ES2UserType_Inventory : ES2Type
{
	/// <summary>
	/// Only the enabled state is written; no other Inventory field goes through this serializer.
	/// </summary>
	public override void Write (object obj, ES2Writer writer)
	{
		Inventory inventory = (Inventory)obj;
		writer.Write(inventory.enabled);
	}

	public override object Read (ES2Reader reader)
	{
		Inventory inventory = ES2Type.GetOrCreate<Inventory>();
		Read (reader, inventory);
		return inventory;
	}

	public override void Read (ES2Reader reader, object c)
	{
		Inventory inventory = (Inventory)c;
		// Consumes the single boolean that Write produced.
		inventory.enabled = reader.Read<System.Boolean>();
	}

	public ES2UserType_Inventory () : base (typeof (Inventory))
	{
		
	}
}
