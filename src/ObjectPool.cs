/*
 * Generic pool of ObjectId components kept as children of this object. Start pre-creates
 * defaultBufferAmount inactive copies of objectPrefab and then sets initialized. GetObject hands
 * out the first inactive object and grows the pool unless onlyPooled is set. Recycle returns an
 * object by deactivating it and resetting its Id to -1. Whether an object is active is the only
 * mark that it is in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> : MonoBehaviour where T : ObjectId
{
    public bool initialized;
    public T objectPrefab;

    List<T> pooledObjects;
    public int defaultBufferAmount;

    private void Start()
    {
        pooledObjects = new List<T>();

        for (int i = 0; i < defaultBufferAmount; i++)
        {
            PoolObject();
        }

        initialized = true;
    }

    private T PoolObject()
    {
        T gameObj = Instantiate(objectPrefab, transform, false);
        gameObj.Id = -1;
        gameObj.gameObject.SetActive(false);
        pooledObjects.Add(gameObj);
        return gameObj;
    }

    public T GetObject(bool onlyPooled = false)
    {

        T objectToGet = null;

        foreach (T pooledObject in pooledObjects)
        {
            if (!pooledObject.gameObject.activeSelf)
            {
                pooledObject.gameObject.SetActive(true);
                objectToGet = pooledObject;
                break;
            }
        }

        // With onlyPooled set and no free object, the result is null.
        if (objectToGet == null && !onlyPooled)
        {
            objectToGet = PoolObject();
            objectToGet.gameObject.SetActive(true);
        }

        return objectToGet;
    }

    public T GetActiveObject(int id)
    {
        // Searches every pooled object, active or not, so an id of -1 matches recycled ones.
        return pooledObjects.Find(pooledObject => pooledObject.Id == id);
    }

    public List<T> GetActiveObjects()
    {
        return pooledObjects.FindAll(pooledObject => pooledObject.gameObject.activeSelf);
    }

    public void Recycle(T t)
    {
        t.Id = -1;
        t.gameObject.SetActive(false);
    }

    public void RecyleEverything()
    {
        foreach (T t in pooledObjects)
        {
            Recycle(t);
        }
    }
}
