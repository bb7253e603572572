/*
 * Reads Data from the T component of a given object, which must carry one.
 */
using UnityEngine;

public abstract class DataExtractor<T, U> : MonoBehaviour where T : DataInterface<U> where U : new() {
    public U Data {
        get; set;
    }

    public void SetGameObject(GameObject gameObject) {
        T dataInterface = gameObject.GetComponent<T>();
        this.Data = dataInterface.Data;
    }
}
