/*
 * Saves and restores four values of a FirstPersonController for the ES2 save system: the walk
 * speed, the LookToHook and onRaft flags, and whether the component is enabled. Read(reader) gets
 * an existing controller or makes one through GetOrCreate, then fills it through Read(reader, c).
 * The constructor registers FirstPersonController as the handled type.
 */
using PROJECT.Scripts;
using UnityStandardAssets.Characters.FirstPerson;

public class ES2UserType_UnityStandardAssetsCharactersFirstPersonFirstPersonController : ES2Type
{
    public override void Write(object obj, ES2Writer writer)
    {
        FirstPersonController firstPersonController = (FirstPersonController)obj;
        writer.Write<float>(firstPersonController.m_WalkSpeed);
        writer.Write<bool>(firstPersonController.LookToHook);
        writer.Write<bool>(firstPersonController.onRaft);
        writer.Write<bool>(firstPersonController.enabled);
    }
    public override object Read(ES2Reader reader)
    {
        FirstPersonController firstPersonController = ES2Type.GetOrCreate<FirstPersonController>();
        Read(reader, firstPersonController);
        return firstPersonController;
    }
    public override void Read(ES2Reader reader, object c)
    {
        FirstPersonController firstPersonController = (FirstPersonController)c;
        // The values must be read in exactly the order Write wrote them, since the stream carries
        // no field names; if one side is reordered, each value lands in the wrong field.
        firstPersonController.m_WalkSpeed = reader.Read<float>();
        firstPersonController.LookToHook = reader.Read<bool>();
        firstPersonController.onRaft = reader.Read<bool>();
        firstPersonController.enabled = reader.Read<bool>();
    }
    public ES2UserType_UnityStandardAssetsCharactersFirstPersonFirstPersonController() : base(typeof(FirstPersonController))
    {
    }
}
