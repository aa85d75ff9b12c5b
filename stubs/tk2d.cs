// Stand-in for the 2D Toolkit (tk2d) UI package (commercial, not on a registry): the members the
// game calls, as plain components the host can list; drawing is the host's part.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public Color color = new Color (1, 1, 1, 1);
	public string spriteName;
	public void SetSprite (string name) { spriteName = name; }
}

public class tk2dClippedSprite : tk2dSprite {
	public Vector2 clipTopRight = new Vector2 (1, 1);
}

public class tk2dTextMesh : MonoBehaviour {
	public string text;
}

public class tk2dCamera : MonoBehaviour {
	public int nativeResolutionWidth, nativeResolutionHeight;
}

public class tk2dUILayout : MonoBehaviour {
}

public class tk2dUILayoutItem {
	public static tk2dUILayoutItem FixedSizeLayoutItem () { return new tk2dUILayoutItem (); }
}

public class tk2dUILayoutContainer {
	readonly List<tk2dUILayout> layouts = new List<tk2dUILayout> ();
	public int ItemCount => layouts.Count;
	public void AddLayoutAtIndex (tk2dUILayout layout, tk2dUILayoutItem item, int index) { layouts.Insert (index, layout); }
}

public class tk2dUIScrollableArea : MonoBehaviour {
	public tk2dUILayoutContainer ContentLayoutContainer = new tk2dUILayoutContainer ();
	public float ContentLength;
}
