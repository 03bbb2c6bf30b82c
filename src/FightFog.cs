/*
 * Switches the main camera's decal rendering between a fog mode and a normal decal mode, reached
 * through a static instance set in Awake. startFog paints the decal materials black with the fog
 * shader and moves registered sprites onto the first decal material. endFog restores the shader,
 * color and layer, and gives each sprite back its saved material. While fog is on, noticeAddFog
 * attaches a pooled fog object to each unit, and removeFog returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjZombie;
public class FightFog : MonoBehaviour {

	public Transform fogPrefab;
	public Shader fogShader, mixWithDecalShader;
    private static FightFog _instance;

    /// <summary>
    /// Gates noticeAddFog, so units reported before startFog get no fog object.
    /// </summary>
    private bool _isFog;
    public Dictionary<Transform, Transform> soldierAndHalor = new Dictionary<Transform, Transform>();
    public static FightFog instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        _instance = this;
    }
    public void startFog()
    {
        ProjZombie.Decal decal = Camera.main.GetComponent<ProjZombie.Decal>();
        decal.decalBGColor = Color.black;
        decal.setDecalLayer("Fog");
        for (int i = 0; i < decal.decalMaterials.Length;i++)
        {
            decal.decalMaterials[i].shader = fogShader;
            decal.decalMaterials[i].color = Color.black;
        }
        _isFog = true;
        changeMaterial();
    }
    public void endFog()
    {
        ProjZombie.Decal decal = Camera.main.GetComponent<ProjZombie.Decal>();
        decal.setDecalLayer("Decal");
        for (int i = 0; i < decal.decalMaterials.Length; i++)
        {
            decal.decalMaterials[i].shader = mixWithDecalShader;
            decal.decalMaterials[i].color = Color.white;
        }
        _isFog = false;
        recoverMaterial();
    }
	public void noticeAddFog(Transform t)
	{
		if (!_isFog)
			return;

        // Each unit gets one fog object, so repeat calls are ignored.
        if(this.soldierAndHalor.ContainsKey(t))
            return;
		//添加fog
		Transform fog = GameManager.instance.gamePool.Spawn( fogPrefab );
		fog.gameObject.layer =LayerMask.NameToLayer( "Fog");
		fog.SetParent (t, false);
		fog.localRotation = Quaternion.Euler (Vector3.zero);
		// Requires a BoxCollider on t, and places the fog at its center in local space.
		fog.localPosition = t.GetComponent<BoxCollider>().center;
        soldierAndHalor.Add(t, fog);
	}

    public void removeFog(Transform t)
    {
        Transform fog;
        if (soldierAndHalor.TryGetValue(t, out fog))
        {
            soldierAndHalor.Remove(t);
            GameManager.instance.gamePool.Despawn(fog);
        }
    }
    public Dictionary<SpriteRenderer, Material> changeMaterialList = new Dictionary<SpriteRenderer, Material>();
    public void addChangeItem(SpriteRenderer spr)
    {
        if (changeMaterialList.ContainsKey(spr))
            return;

        // Stores the shared material so recoverMaterial can restore it, and the first registration
        // wins.
        changeMaterialList.Add(spr, spr.sharedMaterial);
    }
    public void changeMaterial()
    {
        ProjZombie.Decal decal = Camera.main.GetComponent<ProjZombie.Decal>();
        // Without a Decal component or any decal materials, sprites keep their current material.
        if (decal == null || decal.decalMaterials.Length == 0)
            return;
		foreach (SpriteRenderer spr in changeMaterialList.Keys)
        {
			spr.material = decal.decalMaterials[0];
		}	
	}

    public void recoverMaterial()
    {
		foreach (KeyValuePair<SpriteRenderer,Material> item in changeMaterialList)
        {
			// Restores the materials saved at registration, and the list stays until
			// clearChangeItem.
			item.Key.material  = item.Value;
		}
    }
    public void clearChangeItem()
    {
        changeMaterialList.Clear();
    }

    public void cleanMaterial()
    {
    }
}
