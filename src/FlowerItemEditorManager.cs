/*
 * Runs in the editor to lay out a level's flower positions. Reload fetches the data for _dataID
 * and spawns one FlowerItem per stored flower. Add spawns a default rose. SavePositions writes
 * each item's current local position and type back into the data and saves it. Items are created
 * in the SHOWN state so the full icon is visible while arranging. SavePositions needs data loaded
 * first, because it clears and refills _data.flowers.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FlowerItemEditorManager : MonoBehaviour
{
    private FlowerArrangementData _data;

	/// <summary>
	/// CreateFlowerItem appends here; Clear creates the list when it is null.
	/// </summary>
	public List<FlowerItem> _flowerItems;
    public int _dataID = 1;

    public FlowerArrangementData Data {
        get { return _data; }
    }

    public bool IsLoaded {
        get { return _data != null; }
    }

	public void Add()
    {
        FlowerPositions newItem;
        newItem.position = new Vector3(0, 0, -0.09999847f);
        newItem.type = FlowerType.ROSE;
        CreateFlowerItem(newItem);
    }

    public void Clear()
    {
        if (_flowerItems == null) {
            _flowerItems = new List<FlowerItem>();
        } else {
            foreach (FlowerItem fItem in _flowerItems) {
                if (fItem != null && fItem.gameObject != null) {
                    // Edit-mode code removes objects with DestroyImmediate; entries already
                    // destroyed are skipped.
                    DestroyImmediate(fItem.gameObject);
                }
            }
            _flowerItems.Clear();
        }
        
        _data = null;
    }

	public void Reload()
    {
        Clear();
        _data = MicrogameManager.GetInstance().GetFlowerData(_dataID);
        // Makes sure the icon-name table exists before the items look up their sprites.
        FlowerMenu.InitializeStatic();

        foreach (FlowerPositions item in _data.flowers) {
            CreateFlowerItem(item);
        }
	}

    private void CreateFlowerItem(FlowerPositions data)
    {
        string path = "GMPrefabs/Microgame/FlowerItem";
        GameObject go = (GameObject)(Object.Instantiate(PrefabManager.GetInstance().GetPrefab(path)));
        go.name = data.type.ToString();
        go.transform.parent = this.gameObject.transform;

        FlowerItem f = go.GetComponent<FlowerItem>();
        f.Awake();
        f.Load(data);
        f.SetState(FlowerItem.FlowerState.SHOWN);
        _flowerItems.Add(f);
    }

	public void DeleteFlowerItem(FlowerItem fItem)
    {
        if (_flowerItems.Contains(fItem)) {
            _flowerItems.Remove(fItem);

            if (fItem != null && fItem.gameObject != null) {
                DestroyImmediate(fItem.gameObject);
            }
        }
    }

    public void LoadPositions() {
        Reload();
    }

    public void SavePositions() {
        _data.flowers.Clear();

        foreach (FlowerItem item in _flowerItems) {
            FlowerPositions newItem;
            // Only the local position and current Type are stored, so moving an item in the scene
            // is what changes its saved position.
            newItem.position = item.gameObject.transform.localPosition;
            newItem.type = item.Type;
            _data.flowers.Add(newItem);
        }

        _data.Save();
    }
}
