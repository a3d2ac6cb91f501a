/*
 * Applies the device-specific part of SceneController's Awake on its own: a fallback SpriteText
 * font for the listed device generations, or for an unknown device when a font is assigned, plus
 * the iPad camera height and sizes. It sets no CameraControls limit and no aspect-ratio sizes.
 */
using UnityEngine;

public class SetPlatform : MonoBehaviour {

    public TextAsset iPhone4Font;
    public Material iPhone4FontMat;

    public Camera GameCamera;

    public Camera UICamera;
    
    public float iPadOrthoSize = 384f;

	// Use this for initialization
	void Awake () {
        iPhoneGeneration generation = Utils.Device();
        if (generation == iPhoneGeneration.iPhone4	||
            generation == iPhoneGeneration.iPodTouch4Gen ||
            generation == iPhoneGeneration.iPad1Gen ||
            (generation == iPhoneGeneration.Unknown && iPhone4Font != null))
        {
            SpriteText spriteText = this.gameObject.GetComponent<SpriteText>();
            if (spriteText != null)
            {
                spriteText.SetFont(iPhone4Font, iPhone4FontMat);
            }
        }

        if (generation == iPhoneGeneration.iPad1Gen ||
            generation == iPhoneGeneration.iPad2Gen)
        {
            // Only y is changed; x and z keep their scene values.
            Vector3 campos = GameCamera.transform.position;
            campos.y = 1.0f;
            GameCamera.transform.position = campos;
            GameCamera.orthographicSize = iPadOrthoSize;
            UICamera.orthographicSize = iPadOrthoSize;
              
        }
	}

}
