/*
 * Base for map places. It provides timed visual effects and a place element whose contents come
 * from SerializeBase; subclasses such as the black market and the portal extend SerializeBase with
 * their own data.
 */
using System.Xml;
using UnityEngine;

public class PlaceController : GameObjectController
{
    public void CreateEffect(Transform parent, string name, float duration)
    {
        GameObject effect = UnityHelper.CreatePrefab("fx/" + name + "/effectPrefab", parent);
        effect.transform.localPosition = Vector3.zero;

        effect.AddComponent<FX.SimpleEffect>();
        // The effect removes itself after the given duration, for example 3 seconds for heal and
        // teleport.
        Destroy(effect, duration);
    }

    protected virtual void SerializeBase(XmlWriter writer)
    {
        base.Serialize(writer);
    }

    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("place");
        SerializeBase(writer);
        writer.WriteEndElement();
    }
}
