// The start: what the level builder adds for the names and counts the code implies beyond single lookups
// (CodeValues): the iTween paths the level's classes ask for by name (through the helper their owner measures its
// distance to), and as many of a component as the code takes by index from an object's list.
using System;
using System.Collections.Generic;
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
		}
	}
}
