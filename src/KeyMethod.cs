/*
 * Describes a serializable binding from a key to a method on a component, and converts an incoming
 * value into that method's parameter type before calling it by reflection. The key is either a
 * literal string or read from a named string property of another component.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class KeyMethod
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
            // The literal key wins when set; otherwise it is read from the property on every
            // access, so it follows changes to that property.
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
    private Component methodComponent;
    [SerializeField]
    private string methodName;

    public void Invoke(object value)
    {
        // An SFSObject is turned into JSON and overwritten onto a fresh instance of the method's
        // first parameter type, so that type needs a parameterless constructor and fields
        // JsonUtility can fill.
        if (value is SFSObject)
        {
            MethodInfo method = methodComponent.GetType().GetMethod(methodName);

            SFSObject sfsObject = (SFSObject)value;

            var parameterType = method.GetParameters()[0].ParameterType;
            object argument = Activator.CreateInstance(parameterType);

            JsonUtility.FromJsonOverwrite(sfsObject.ToJson(), argument);
            method.Invoke(methodComponent, new object[] { argument });
        }
        else if (value is SFSArray)
        {
            MethodInfo method = methodComponent.GetType().GetMethod(methodName);

            SFSArray sfsArray = (SFSArray)value;

            // The parameter's generic arguments give the element type, e.g. a List<Score>
            // parameter yields a new List<Score>; object elements are converted through JSON and
            // all other elements are added unchanged.
            var listType = typeof(List<>).MakeGenericType(method.GetParameters()[0].ParameterType.GetGenericArguments());
            var ilist = (IList)Activator.CreateInstance(listType);
            foreach (var sfsObjOrString in sfsArray)
            {
                if (sfsObjOrString is SFSObject)
                {
                    SFSObject sfsObject = (SFSObject)sfsObjOrString;

                    var elementType = method.GetParameters()[0].ParameterType.GetGenericArguments()[0];
                    object element = Activator.CreateInstance(elementType);

                    JsonUtility.FromJsonOverwrite(sfsObject.ToJson(), element);
                    ilist.Add(element);
                }
                else
                {
                    ilist.Add(sfsObjOrString);
                }
            }

            method.Invoke(methodComponent, new object[] { ilist });
        }
        else
        {
            // Plain values are matched to an overload by the value's runtime type, e.g. a boxed
            // int looks up a method taking an int.
            MethodInfo method = methodComponent.GetType().GetMethod(methodName, new Type[] { value.GetType() });
            method.Invoke(methodComponent, new object[] { value });
        }
    }
}
