/*
 * Singleton kept across scene loads that captures a camera's rendered image into a new Texture2D.
 * UpdateParts renders the camera and waits for the end of the frame. It then makes the camera's
 * texture the active RenderTexture, reads its pixels, and restores the previous active texture.
 * One frame later, it hands the result to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientStructure;

public class CharacterRenderTex : SingletonLocal<CharacterRenderTex>
{
    public Camera camera;
    public Texture renderTexture;
    public CharacterBase playerChar;

    private void Start()
    {
        DontDestroyOnLoad(this);
    }

    public void GetTex(List<EquipmentItem> _itemList, Action<Texture> _onCallBack)
    {
    }

    IEnumerator UpdateParts(List<EquipmentItem> _itemList, Action<Texture> _onCallBack)
    {
        camera.enabled = true;
        camera.Render();
        yield return new WaitForEndOfFrame();

        RenderTexture currentActiveRT = RenderTexture.active;
        // ReadPixels reads from RenderTexture.active, so the camera's texture must be active here.
        // The previous value is restored afterwards.
        RenderTexture.active = camera.activeTexture;

        // A new texture sized to the camera's target is created on every call and handed to the
        // caller.
        Texture2D tex = new Texture2D(camera.activeTexture.width, camera.activeTexture.height);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();

        RenderTexture.active = currentActiveRT;

        yield return null;

        _onCallBack(tex);
    }
}
