/*
 * Each frame, reads one chosen Player value and writes its absolute value to the material's
 * _BlendWeight, so negative values blend like positive ones. PlayerCollisionSmoke reads this
 * weight back.
 */
using UnityEngine;
using System.Reflection;

public class PlayerBlend : MonoBehaviour {

	public Player player;
	public Player.PlayerProperty input;
	
	private PropertyInfo prop;
	private Material mat;
	
	private void Awake() {
		// renderer.material gives this renderer its own material instance, so the weight affects
		// only this renderer.
		mat = renderer.material;
	}
	
	void Update () {
		float value = 0;
		switch(input) {
		case Player.PlayerProperty.AngularVelocity:
			value = player.AngularVelocity;
			break;
		case Player.PlayerProperty.BrakeInput:
			value = player.BrakeInput;
			break;
		case Player.PlayerProperty.Scale:
			value = player.Scale;
			break;
		case Player.PlayerProperty.ScaleInput:
			value = player.ScaleInput;
			break;
		case Player.PlayerProperty.TorqueInput:
			value = player.TorqueInput;
			break;
		case Player.PlayerProperty.Velocity:
			value = player.Velocity;
			break;
		}
		float blendWeight = Mathf.Abs(value);
		mat.SetFloat("_BlendWeight", blendWeight);
	}
}
