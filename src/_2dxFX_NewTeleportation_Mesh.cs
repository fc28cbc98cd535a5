/*
 * Drives a teleportation shader on a SpriteRenderer, MeshRenderer or UI Image, both in edit mode
 * and in play mode. OnEnable installs either ForceMaterial or a newly created material built from
 * the shader field, and loads the secondary texture from Resources into _MainTex2. Update swaps
 * between ForceMaterial and a temp material whenever ForceMaterial is assigned or cleared,
 * tracking the state in ShaderChange. While ActiveChange is set, Update also pushes the effect
 * fields to the material every frame. OnDisable, and OnDestroy outside play mode, put back a
 * default sprite material.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[System.Serializable]
public class _2dxFX_NewTeleportation_Mesh : MonoBehaviour {

	[HideInInspector]
	public Material ForceMaterial;

        [HideInInspector]
        public Texture2D __MainTex2;

        /// <summary>
        /// Every material this component creates or forces is given the shader with this name,
        /// found through Shader.Find.
        /// </summary>
        string shader = "2DxFX/Standard/NewTeleportation";

        [HideInInspector]
        public float _Value4;

        [HideInInspector]
		public bool _AutoScrollX;

		[Range(0,10)]
		[HideInInspector]
		public float _AutoScrollSpeedX;

		[HideInInspector]
		public bool _AutoScrollY;

		[Range(0,10)]
		[HideInInspector]
		public float _AutoScrollSpeedY;

		[HideInInspector]
		private float _AutoScrollCountX;

		[HideInInspector]
		private float _AutoScrollCountY;
                
                [HideInInspector]
        public int ShaderChange; 

        /// <summary>
        /// Material created by this component. It is destroyed before it is replaced, so earlier
        /// copies are not left behind.
        /// </summary>
        Material tempMaterial;
        /// <summary>
        /// Sprite material created once in OnEnable and put back by OnDisable and OnDestroy.
        /// </summary>
        Material defaultMaterial;


	[HideInInspector]
	public bool ActiveChange = true;

	[HideInInspector]
	[Range(0,1)]
	public float _Alpha = 1.0f;

	[Range(0,1)]
	[HideInInspector]
	public float _Fade = 0.5f;

        [Range(1,16)]
        [HideInInspector]
        public float _HDR_Intensity = 1;

    [HideInInspector]
	public Color TeleportationColor = new Color(0,0.5f,1);

	[Range(0.1f,2)]
	[HideInInspector]
	public float _Distortion = 1;

	/// <summary>
	/// Cached Image for the UI path. Each callback below fetches it again if it is still null.
	/// </summary>
	Image CanvasImage;


	void Awake()
	{
		if(gameObject.GetComponent<Image>() != null)
		{
			CanvasImage = gameObject.GetComponent<Image>();
		}
	}

	void Start () {
            // Start loads the texture again and resets ShaderChange to 0, so a ForceMaterial that
            // is already set gets reapplied on the next Update.
            __MainTex2 = Resources.Load("_2dxFX_NewTeleportationTXT") as Texture2D;
                ShaderChange = 0;

                // SpriteRenderer and MeshRenderer share the Renderer path. The Image path is used
                // only when neither renderer is present.
                if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
		{
                        // sharedMaterial is edited directly, so every object using the same
                        // material sees the change.
                        GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex2", __MainTex2);
                }
                else
                if(gameObject.GetComponent<Image>() != null)
		{
			CanvasImage.material.SetTexture("_MainTex2", __MainTex2);
		}
	}

	public void CallUpdate()
	{
		// Lets callers run the per-frame material sync outside the normal Update cycle.
		Update ();
	}

	void Update () {

		if(gameObject.GetComponent<Image>() != null)
		{
			if(CanvasImage == null)
		    {
			CanvasImage = gameObject.GetComponent<Image>();
		    }
		}


                if ( ShaderChange == 0 && ForceMaterial != null)
                {
                    // ShaderChange is set before the swap, so this branch runs once for each
                    // assignment of ForceMaterial.
                    ShaderChange = 1;

                    if (tempMaterial != null)
                    {
                            // Once ForceMaterial takes over, the temp material is no longer used,
                            // so it is destroyed here.
                            DestroyImmediate(tempMaterial);
                     }


                    if (gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
                    {
                            GetComponent<Renderer>().sharedMaterial = ForceMaterial;
                    }
                    else
                            if (gameObject.GetComponent<Image>() != null)
                    {
                            CanvasImage.material =  ForceMaterial;
                    }
                        ForceMaterial.hideFlags = HideFlags.None;
                        // The forced material's shader is overwritten, so any material given as
                        // ForceMaterial ends up on this effect's shader.
                        ForceMaterial.shader = Shader.Find(shader);

                }


                if (ForceMaterial == null && ShaderChange == 1)
                {
                    if (tempMaterial != null)
                    {
                            DestroyImmediate (tempMaterial);
                    }

                    // Clearing ForceMaterial falls back to a new temp material. ShaderChange then
                    // returns to 0, so a later assignment is picked up again.
                    tempMaterial = new Material (Shader.Find (shader));
                    tempMaterial.hideFlags = HideFlags.None;

                    if (gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
                    {
                            GetComponent<Renderer>().sharedMaterial = tempMaterial;
                    }
                    else
                            if (gameObject.GetComponent<Image>() != null)
                    {
                            CanvasImage.material = tempMaterial;
                    }

                    ShaderChange = 0;
                }

                        // This check runs in every Update, so field changes reach the material at
                        // once. Turning ActiveChange off leaves the material at its last values.
                        if (ActiveChange) // PROPERTIES CHECK
        {
			if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
			{
                                GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1-_Alpha);
                                GetComponent<Renderer>().sharedMaterial.SetColor("TeleportationColor", TeleportationColor);
                                GetComponent<Renderer>().sharedMaterial.SetFloat("_Distortion", _Distortion);
                                GetComponent<Renderer>().sharedMaterial.SetFloat("_Fade", _Fade);
                                GetComponent<Renderer>().sharedMaterial.SetFloat("_HDR_Intensity", _HDR_Intensity);
                        }
                        else
                        if(gameObject.GetComponent<Image>() != null)
			{
				// The Image path sets the same property names as the renderer path.
				CanvasImage.material.SetFloat("_Alpha", 1-_Alpha); 
				CanvasImage.material.SetColor("TeleportationColor", TeleportationColor); 
				CanvasImage.material.SetFloat("_Distortion", _Distortion); 
				CanvasImage.material.SetFloat("_Fade", _Fade); 
                                CanvasImage.material.SetFloat("_HDR_Intensity", _HDR_Intensity);
                        }

        }
    }


	void OnDestroy()
	{
		if(gameObject.GetComponent<Image>() != null)
		{
			if(CanvasImage == null)
			{
				CanvasImage = gameObject.GetComponent<Image>();
			}
		}


		// In the editor outside play mode, destroying the component removes the temp material and
		// restores the default one. In play mode, this method restores nothing.
		if(!Application.isPlaying && Application.isEditor)
		{
				if(tempMaterial != null)
				{
					DestroyImmediate(tempMaterial);
				}

			    // The default material is restored only while the GameObject's own active flag is
			    // set.
			    if(gameObject.activeSelf)
				{
					if(defaultMaterial != null)
			        {
					if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
					{
						GetComponent<Renderer>().sharedMaterial = defaultMaterial;
						GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
					}
					else
					if(gameObject.GetComponent<Image>() != null)
					{
						CanvasImage.material = defaultMaterial;
						CanvasImage.material.hideFlags = HideFlags.None;
					}
				    }
				}
		}
	}

	void OnDisable()
	{
		if(gameObject.GetComponent<Image>() != null)
		{
			if(CanvasImage == null)
			{
				CanvasImage = gameObject.GetComponent<Image>();
			}
		}

		// The default material is put back only while the GameObject's own active flag is still
		// set.
		if(gameObject.activeSelf)
		{
			if(defaultMaterial != null)
			{
				if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
				{
					GetComponent<Renderer>().sharedMaterial = defaultMaterial;
					GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
				}
				else
				if(gameObject.GetComponent<Image>() != null)
				{
					CanvasImage.material = defaultMaterial;
					CanvasImage.material.hideFlags = HideFlags.None;
				}
		    }
		}
	}

	void OnEnable () {

		if(gameObject.GetComponent<Image>() != null)
		{
			if(CanvasImage == null)
		     {
		       	CanvasImage = gameObject.GetComponent<Image>();
		     }
		}

		// The default material is created once and reused across enable cycles.
		if(defaultMaterial == null)
		{
			defaultMaterial = new Material (Shader.Find ("Sprites/Default"));
		}

		// With no ForceMaterial, each enable builds a new temp material and destroys the one
		// before it.
		if(ForceMaterial == null)
		{
			ActiveChange = true;
			if(tempMaterial != null)
				DestroyImmediate(tempMaterial);
			tempMaterial = new Material (Shader.Find (shader));
			tempMaterial.hideFlags = HideFlags.None;

			if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
			{
				GetComponent<Renderer>().sharedMaterial = tempMaterial;
			}
			else
			if(gameObject.GetComponent<Image>() != null)
			{
				CanvasImage.material = tempMaterial;
			}

            __MainTex2 = Resources.Load("_2dxFX_NewTeleportationTXT") as Texture2D;
            
		}
		else
		{
			// With a ForceMaterial, its shader is set to this effect's shader and it is applied
			// directly; no temp material is created.
			ForceMaterial.shader = Shader.Find (shader);
			ForceMaterial.hideFlags = HideFlags.None;

			if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
			{
				GetComponent<Renderer>().sharedMaterial = ForceMaterial;
			}
			else
			if(gameObject.GetComponent<Image>() != null)
			{
				CanvasImage.material = ForceMaterial;
			}

                __MainTex2 = Resources.Load("_2dxFX_NewTeleportationTXT") as Texture2D;
        }


            // The bool cast uses Unity's object check, so a texture that failed to load skips this
            // block.
            if ((bool)__MainTex2)
            {
                // Repeat wrap lets the shader sample the secondary texture at coordinates outside
                // the 0 to 1 range.
                __MainTex2.wrapMode = TextureWrapMode.Repeat;
		
                if(gameObject.GetComponent<SpriteRenderer>() != null || gameObject.GetComponent<MeshRenderer>() != null)
                {
                    GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex2", __MainTex2);
                }
                else
                if(gameObject.GetComponent<Image>() != null)
                {
                    CanvasImage.material.SetTexture("_MainTex2", __MainTex2);
                }
        }

    }

}
