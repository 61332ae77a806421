// The start: what the level builder adds for the names and counts the code implies beyond single lookups
// (CodeValues): the iTween paths the level's classes ask for by name (through the helper their owner measures its
// distance to), as many of a component as the code takes by index from an object's list, and the objects of the
// inspector links that nothing fills.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static partial class LevelBuilder
	{
		static void BuildPlaceholders(List<Placed> classes)
		{
			foreach (KeyValuePair<Type, string> named in CodeLookups.paths)
			{
				Placed p = classes.Find(delegate(Placed c) { return c.type == named.Key; });
				if (p == null || iTweenPath.GetPath(named.Value) != null) continue;
				// A placeholder path: three nodes in a row across the owner's sub-room.
				GameObject room = p.objects.Count > 0 ? RoomAbove(p.objects[0]) : p.room != null ? p.room : mainRoom;
				iTweenPath path = new GameObject(named.Value).AddComponent<iTweenPath>();
				path.pathName = named.Value;
				for (int i = -1; i <= 1; i++) path.nodes.Add(room.transform.position + new Vector3(8f * i, 0f, 0f));
				// The owner measures its distance to a helper (the Fly to the LampHelper): the path passes there.
				foreach (KeyValuePair<Lookup, float> near in CodeLookups.reaches)
				{
					GameObject helper = near.Key.owner == named.Key && p.objects.Count > 0 && near.Key.path != "hero" ? Resolve(near.Key, p.objects[0], room) : null;
					if (helper != null) path.nodes[1] = helper.transform.position;
				}
			}
			foreach (KeyValuePair<Lookup, int> counted in CodeLookups.counts)
				foreach (Placed p in classes)
					if (p.type == counted.Key.owner)
						foreach (GameObject self in p.objects)
						{
							GameObject target = Resolve(counted.Key, self, RoomAbove(self));
							if (target == null) continue;
							int has = Array.FindAll(target.GetComponents<Component>(), delegate(Component c) { return counted.Key.component.IsInstanceOfType(c); }).Length;
							for (int i = has; i < counted.Value; i++) target.AddComponent(counted.Key.component);
						}
			GiveLinks();
		}

		/// An inspector link that no code stores in, to a class of the game that no code looks up (MainMenu_SliderStub.sliderArea:
		/// the class "marks the slider track; only its BoxCollider is read"): an object of that class with that collider,
		/// 8 units along its owner's line and just behind it, the owner in its middle, on a line of their own a row above
		/// the owner's row (what a drag along the track passes over is the track alone). An owner that the engine's mouse
		/// drag moves (OnMouseDrag) gets the 2x2 collider the items have and a blank sprite, whose bounds its code reads.
		static void GiveLinks()
		{
			foreach (MonoBehaviour owner in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.FieldType.Assembly != game || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.GetValue(owner) as UnityEngine.Object != null
						|| CodeLookups.storedFields.Contains(f.DeclaringType.Name + "." + f.Name) || CodeLookups.lookups.Exists(delegate(Lookup l) { return l.component == f.FieldType; })) continue;
					owner.transform.position += new Vector3(0f, 2.75f, 0f);
					GameObject link = new GameObject(f.FieldType.Name);
					link.transform.SetParent(owner.transform.parent, false);
					link.transform.position = owner.transform.position + new Vector3(0f, 0f, 1f);
					link.AddComponent<BoxCollider>().size = new Vector3(8f, 1f, 1f);
					f.SetValue(owner, link.AddComponent(f.FieldType));
					if (owner.GetType().GetMethod("OnMouseDrag", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) continue;
					owner.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
					owner.GetComponent<SpriteRenderer>().sprite = new Sprite();
				}
			// The slider's range, which its stub divides by: up to the gamma at which the screen's brightness
			// (Globals.CalculateBrightnessIOS) saturates.
			foreach (MainMenu_SliderStub stub in UnityEngine.Object.FindObjectsOfType<MainMenu_SliderStub>())
				if (stub.maxValue == stub.minValue) stub.maxValue = 3f;
		}
	}
}
