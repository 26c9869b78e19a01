/*
 * Caches level queues by ID behind one shared instance. Each queue is loaded from its data on
 * first request and reused afterwards.
 */
using System.Collections.Generic;

public class LevelQueueManager {
    public LevelQueueData _selectedQueueData;
    public Dictionary<int, LevelQueueData> _queueDatabase;
    public bool _loadAll;
    public LevelQueueManager() {
        _loadAll = false;
        _queueDatabase = new Dictionary<int, LevelQueueData>();
    }

    private static LevelQueueManager SINGLE_INSTANCE = null;
    public static LevelQueueManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new LevelQueueManager();
        return SINGLE_INSTANCE;
    }

    public LevelQueueData GetLevelQueue(int id) {
        if (_queueDatabase.ContainsKey(id))
            return _queueDatabase[id];
        LevelQueueData newQueue = new LevelQueueData();
        newQueue.Load(id);
        _queueDatabase.Add(id, newQueue);
        return newQueue;
    }

    /// <summary>
    /// Reloads every cached queue in place, so references already handed out see the new data.
    /// </summary>
    public void RefreshData() {
        foreach (int key in _queueDatabase.Keys) {
            _queueDatabase[key].Load(key);
        }
    }
}
