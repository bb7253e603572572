/*
 * Serializable binding that supplies a key, literal or read from a component's string property,
 * and a value read by following a dot-separated property path from a chosen component.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class KeyValue
{
    [SerializeField]
    private Component keyComponent;
    [SerializeField]
    private string propertyName;

    [SerializeField]
    private string key;
    public string Key
    {
        get
        {
            if (string.IsNullOrEmpty(key))
            {
                Type type = keyComponent.GetType();
                PropertyInfo keyProperty = type.GetProperty(propertyName);
                return keyProperty.GetValue(keyComponent, null) as string;
            }

            return key;
        }
    }

    [SerializeField]
    private Component chosenComponent;
    [SerializeField]
    private string fieldNames;
    public object Value
    {
        get
        {
            object target = chosenComponent;
            // Each segment must name a public property, not a field, of the current object; e.g.
            // "transform.position" reads the component's transform and then its position.
            string[] fields = fieldNames.Split('.');

            foreach (string field in fields)
            {
                Type type = target.GetType();
                PropertyInfo property = type.GetProperty(field);
                target = property.GetValue(target, null);
            }

            return target;
        }
    }
}
