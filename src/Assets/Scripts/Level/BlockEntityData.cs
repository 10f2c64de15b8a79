/*
 * Holds one entity placed in a block: its prefab name, category and transform, kept as plain float
 * arrays that the properties convert to and from Unity types. The block's data calls Initialize
 * for each entity with the block's type and preview flag. Initialize may skip the entity, swap its
 * prefab, load it from the category folder, apply the stored transform and, in preview, strip
 * components. StoreTransform copies a live object's transform back into the arrays, so the entity
 * must already be built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BlockEntityData
{
    [ReadOnly]public string entityPrefab;
    [ReadOnly]public Block.Entities type;
    [NonSerialized]GameObject Entity;
    float[] Position = new float[3];
    float[] Rotation = new float[4];
    float[] Scale = new float[3];
    bool foldout = false;
    
    public GameObject entity
    {
        get{return Entity;}
        set{Entity = value;}
    }
    
    public Vector3 position
    {
        get{return Position.ToVector3();}
        set{Position = value.ToArray();}
    }
    
    public Quaternion rotation
    {
        get{return Rotation.ToQuaternion();}
        set{Rotation = value.ToArray();}
    }
    
    public Vector3 scale
    {
        get{return Scale.ToVector3();}
        set{Scale = value.ToArray();}
    }
    
    public void Initialize(GameObject aParent, BlockData.Types aType, bool aPreview)
    {
    	//Do not build enemies and destructibles on the first and last blocks.
    	if(aType == BlockData.Types.First || aType == BlockData.Types.Last)
    	{
    		if
            (
                type == Block.Entities.Destructibles ||
                type == Block.Entities.Enemies ||
                type == Block.Entities.Soldiers ||
                type == Block.Entities.PickUps
            )
    		{
    			if(aType == BlockData.Types.First)
    			{
    				// Combat entities on a First block are built only past z 32, e.g. z 20 is
    				// skipped and z 40 is built.
    				if(position.z <= 32.0f) { return;}
    			}
    			if(aType == BlockData.Types.Last)
    			{
    				// On a Last block only entities with negative z are built.
    				if(position.z >= 0.0f) { return;}
    			}
    		}
    	}
    	
    	//Skip non-implemented pickups
    	if(type == Block.Entities.PickUps && PickUps.pickupsNotImplemented.Contains(entityPrefab))
    	{
    		Debug.Log("<color=red>[BlockEntityData] Initialize() Skipping a non-implemented pickup</color>");
    		return;
    	}
    	
    	
    	//Replace Special Attacks
    	
    	bool buildRandom = Campaign.campaignData == null ? false : Campaign.campaignData.buildRandomSpecialAttacks;
    	
    	if
    	(
    		SpecialAttacks.pickUpNames.Contains(entityPrefab) &&
    		buildRandom == true &&
    		aPreview == false
    	)	
    	{
    		// Any listed name can be drawn, including the current one; the field is overwritten,
    		// so later calls and saves see the new name.
    		entityPrefab = SpecialAttacks.pickUpNames[UnityEngine.Random.Range(0, SpecialAttacks.pickUpNames.Count)];
    		
			Debug.Log("[BlockEntityData] Initialize(). <color=yellow>Replacing Special Attack with random one.</color>");
    	}
    	
	    
	    if(entityPrefab == "MiscBillboardNorronor_Prefab") { entityPrefab = "MiscBillboardF_Prefab"; }
	    
	    if(entityPrefab.Contains("EnemySoldier")) { Debug.LogError("STILL AN ENEMY"); return; }
	    
        // The folder is the category name, e.g. category Enemies and prefab "A" load "Enemies/A".
        Entity = Loader.LoadGameObject(type.ToString()+"/"+entityPrefab);
        
        // A failed load leaves Entity null and skips placement, parenting and the enemy count.
        if(Entity == null) { return; }
        
        Entity.transform.position = position;
        Entity.transform.rotation = rotation;
        Entity.transform.localScale = scale;
        
        if(type == Block.Entities.PickUps)
        {
        	// Pick-ups keep their stored position and rotation but always get unit scale.
        	Entity.transform.localScale = Vector3.one;
        }
        
        // World position is set before parenting, and Unity's parent setter keeps that world
        // position.
        if(aParent != null) { Entity.transform.parent = aParent.transform; }
        
        if(type == Block.Entities.Enemies)
        {
        	// Counted in preview as well, since this runs before the preview check.
        	Mission.enemiesBuilt++;	
        }

        if(aPreview)
        {
        	List<string> allowedComponents = new List<string>()
			{
				"Transform",
				"Rigidbody",
				"MeshFilter",
				"MeshRenderer",
				"VertexColorDataScript"
			};
			
			
			Component[] components = entity.GetComponentsInChildren(typeof(Component));
			foreach(Component c in components)
			{
				string cType = c.GetType().Name;
				
				//Do not destroy Audiosources yet for Spawners and Cannon etc. Need them to work.
				if(cType == "AudioSource" || cType == "RandomAudioClip") { continue; }
				
				if(!allowedComponents.Contains(cType))
				{
					UnityEngine.Object.DestroyImmediate(c);
				}
			}
        }
    }   
    
    public void StoreTransform()
    {
    	// Position and rotation are world values while scale is local.
    	position = entity.transform.position;
    	rotation = entity.transform.rotation;
    	scale = entity.transform.localScale;
    }
}
