using UnityEngine;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

#if(UNITY_EDITOR)
using UnityEditor;
#endif

[System.Serializable]
public class BlockData
{
	public enum Types
	{
		Normal,
		First,
		Last,
		Scenery
	}
	
	[HideInInspector]public bool preview = false;
	[HideInInspector]public string fileName = string.Empty;
	[ReadOnly]public string blockPrefab;
	[System.NonSerialized]GameObject Block;
	[System.NonSerialized]bool Initialized = false;
	Types type = Types.Normal;
	[ReadOnly]public float[] gridSize = new float[2]{4,4};
	[ReadOnly]public List<BlockEntityData> entities = new List<BlockEntityData>();
	
	bool gridSizeFoldout = false;
	
	public GameObject block
	{
		get{ return Block;}
		set{ Block = value;}
	}
	
	public bool initialized
	{
		get{ return Initialized;}
	}
	
	public GameObject Initialize()
	{
		return Initialize(Types.Normal, false);
	}
	
	public GameObject Initialize(bool aPreview)
	{
		return Initialize(Types.Normal, aPreview);
	}
	
	public GameObject Initialize(Types aType)
	{
		return Initialize(aType, false);
	}
	
	public GameObject Initialize(Types aType, bool aPreview)
	{
		if(blockPrefab == string.Empty)
		{
			return null;
		}
		
		type = aType;
		preview = aPreview;
		
		Block = Loader.LoadGameObject("Blocks/"+blockPrefab);
		
		RemoveExistingContent();
		
		if(type == Types.Scenery) { BuildSceneryEntities(); }
		else { BuildEntities(); }
		
		LoadVertexColors();
		
		if(type == Types.First) { First(); }
		if(type == Types.Last) { Last(); }
		
		if(aPreview && Application.isEditor)
		{
			List<string> allowedComponents = new List<string>()
			{
				"Transform",
				"MeshFilter",
				"MeshRenderer",
				"MeshCollider",
				
				"VertexColorDataScript",
			};
			
			
			Component[] components = block.GetComponentsInChildren(typeof(Component));
			foreach(Component c in components)
			{
				string cType = c.GetType().Name;
				
				//Do not destroy Audiosources yet for Spawners and Cannon etc. Need them to work.
				if(cType == "AudioSource" || cType == "RandomAudioClip") { continue; }
				
				if(!allowedComponents.Contains(cType))
				{
					Object.DestroyImmediate(c);
				}
			}
		}
		
		Initialized = true;
		
		return Block;
	}
	
	public void RemoveExistingContent()
	{
		for(int i = block.transform.childCount-1; i >= 0; i--)
		{
			Transform child = block.transform.GetChild(i);
			
			//Do not delete the actual block. Only its content.
			if(child == block.transform || child.name.Contains("Water")) { continue; }
			
			if(Application.isEditor)
			{
				Object.DestroyImmediate(child.gameObject);
			}
			else
			{
				Object.Destroy(child.gameObject);
			}
		}
	}
	
	void BuildEntities()
	{
		foreach(BlockEntityData ed in entities)
		{
			ed.Initialize(Block, type, preview);
		}
	}
	
	void BuildSceneryEntities()
	{
		foreach(BlockEntityData ed in entities)
		{
			if
			(
				ed.type == global::Block.Entities.Misc ||
				ed.type == global::Block.Entities.Foliage ||
				ed.type == global::Block.Entities.Buildings
			)
			{
				ed.Initialize(Block, type, preview);
			}
		}
	}
	
	void First()
	{
	}
	
	void Last()
	{
		GameObject finish = Loader.LoadGameObject("Helpers/Finish_Prefab");
		finish.transform.parent = block.transform;
		finish.transform.Translate(0.0f, 0.0f, 32.0f);
	}
	
	public void Clear()
	{
		blockPrefab = string.Empty;
		
		if(Application.isEditor)
		{
			Object.DestroyImmediate(block);
		}
		else
		{
			Object.Destroy(block);
		}
		
		block = null;
		Initialized = false;
	}
	
	public void SaveVertexColors()
	{
	}
	
	public void LoadVertexColors()
	{
		if(fileName == string.Empty) { return; }
		
		VertexColorSaveList vertexColorList = new VertexColorSaveList();
		
		string split = fileName.Split('/')[1];
		string cleanFileName = split.Split('.')[0];
		cleanFileName = cleanFileName + "VertexColors";
		
		TextAsset ta = Resources.Load<TextAsset>("Data/Blocks/SavedVertexColors/" + cleanFileName);
		
		if(ta == null) { return; }
		
		vertexColorList = Deserialize(ta);
		
		Resources.UnloadAsset(ta);
		
		VertexColorDataScript[] dataScripts = block.GetComponentsInChildren<VertexColorDataScript>();
		foreach(VertexColorDataScript ds in dataScripts)
		{
			foreach(VertexColorSaveData savedData in vertexColorList.vertexColorSaveData)
			{
				if(savedData.name == ds.gameObject.name && ds.transform.position == savedData.position.ToVector3())
				{
					ds.Initialize();
					ds.vertexColorData.skyIntensity = savedData.vertexColorData.skyIntensity;
					ds.vertexColorData.shadowIntensity = savedData.vertexColorData.shadowIntensity;
					ds.CreateSkyLightColors(VertexBake.currentVertexBakeData.skyColor);
					ds.CreateShadowColors(VertexBake.currentVertexBakeData.shadowColor);
					ds.AssignColors(VertexBake.currentVertexBakeData);
					savedData.vertexColorData.Dispose();

				}
			}
		}
		
		vertexColorList = null;
	}
	
	VertexColorSaveList Deserialize(TextAsset aTextAsset)
	{
		VertexColorSaveList save = null;
		
		using (MemoryStream memoryStream = new MemoryStream(aTextAsset.bytes))
		{
			BinaryFormatter bf = new BinaryFormatter();
			save = (VertexColorSaveList)bf.Deserialize(memoryStream);
		}
		return save;
	}
	
	public void DestroyBlock()
	{
		Clear();
	}
	
}
