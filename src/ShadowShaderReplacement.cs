/*
 * While enabled, this camera renders with ShadowSystem/ReplacementShadow in place of each
 * material's shader, matched by the RenderType tag. Disabling restores normal rendering.
 * ExecuteInEditMode applies the swap in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowShaderReplacement : MonoBehaviour {

	public Shader replacementShader;
	private Camera mCam;
	
	void OnEnable () {
		mCam = GetComponent<Camera>();

		//替换为同种效果的材质
		replacementShader = Shader.Find("ShadowSystem/ReplacementShadow");
		// Shader.Find overwrites any inspector value; if it finds nothing, the camera is left
		// unchanged.
		if (replacementShader)
		{
			mCam.SetReplacementShader(replacementShader, "RenderType");
		}
	}
	void OnDisable () {
		mCam.ResetReplacementShader();
	}
}
