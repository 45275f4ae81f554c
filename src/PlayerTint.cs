/*
 * Each frame, reads by reflection the Player property named like the chosen enum value. It then
 * tints this renderer's material between two colors by that value's absolute size.
 */
using UnityEngine;
using System.Reflection;

public class PlayerTint : MonoBehaviour {

	public Player player;
	public Player.PlayerProperty input;
	
	private PropertyInfo prop;
	private Material mat;
	
	public Color from = Color.gray;
	public Color to = Color.gray;
	
	private void Awake() {
		string propertyName = input.ToString();
		prop = typeof(Player).GetProperty(propertyName);
		mat = renderer.material;
	}
	
	void Update () {
		object value = prop.GetValue(player, null);
		// The property must return a float for this unboxing. Lerp clamps, so values of 1 or more
		// give the to color.
		float blend = Mathf.Abs( (float) value );
		Color c = new Color ();
		c.r = Mathf.Lerp(from.r, to.r, blend);
		c.g = Mathf.Lerp(from.g, to.g, blend);
		c.b = Mathf.Lerp(from.b, to.b, blend);
		c.a = Mathf.Lerp(from.a, to.a, blend);
		mat.color = c;
		mat.SetColor("_TintColor", c);
	}
}
