/*
 * Holds one data value. On every assignment through Data or SetData, it calls the subclass's
 * OnDataChange with that value.
 */
using UnityEngine;

public abstract class DataInterface<T> : MonoBehaviour {
    private T data;

    public T Data {
        get { return data; }
        set { data = value; OnDataChange(value); }
    }

    protected abstract void OnDataChange(T data);

    public void SetData(T data) {
        this.Data = data;
    }
}
