/*
 * Copies an object into a new T by reading its public fields through reflection. Arrays get a
 * shallow Array.Clone. Collections (ICollection) are rebuilt as a new collection of their own
 * type: lists by Add, dictionaries by key, others by their AddLast(T) or one-argument Add, so a
 * queue or a stack comes back empty. Every other value or item, a HashSet among them (it is no
 * ICollection), is replaced by its own Clone result when it implements ICloneableClass, and is
 * otherwise copied as the same reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

public static class ClassCloneCreator
{
	private static bool IsICollection(object obj)
	{
	   try
	   {
		  // A non-collection makes this cast throw, and the catch turns that into false.
		  var item = (ICollection)obj;
		  return item != null;
	   }
	   catch
	   {
		  return false;
	   }
	}
	
	private static bool IsICloneable(object obj)
 {
	try
	{
	   var item = (ICloneableClass)obj;
	   return item != null;
	}
	catch (Exception)
	{
	   return false;
	}
 }
	
	private static bool IsIList(object obj)
 {
	try
	{
	   var item = (IList)obj;
	   return item != null;
	}
	catch (Exception)
	{
	   return false;
	}
 }
	

 private static IList GetList(Type type)
 {
	 var listType = typeof(List<>);
	 var constructedListType = listType.MakeGenericType(type);
	 var instance = Activator.CreateInstance(constructedListType);
	  return (IList)instance;
 }
	
		
	private static ICollection GetLinkedList(Type type)
	{
		var listType = typeof(LinkedList<>);
		var constructedListType = listType.MakeGenericType(type);
		var instance = Activator.CreateInstance(constructedListType);
		return (ICollection)instance;
	}
	

	private static object Clone(object value)
	{
	   if (IsICloneable(value))
	   {
		  var item = (ICloneableClass)value;

		  return item.Clone();
	   }

	   return value;
	}

	public static T Clone<T>(T t) where T : new()
	{
		var result = new T();

		foreach (var field in typeof(T).GetFields())
		{
			// Constants are skipped because they cannot be set, and null fields keep the value
			// that new T gave them.
			if (field.IsLiteral || field.GetValue(t) == null) continue;

			if (!IsICollection(field.GetValue(t)) && !field.GetValue(t).GetType().IsArray)
			{
				field.SetValue(result, Clone(field.GetValue(t)));
			}
			else if(field.GetValue(t).GetType().IsArray)
			{
				var cloneable = (Array)field.GetValue(t);

				field.SetValue(result, cloneable.Clone());
			}
			else if(IsICollection(field.GetValue(t))) 
			{
				var collection = (ICollection)field.GetValue(t);
				
				ICollection list = (ICollection)Activator.CreateInstance(collection.GetType());
				if(IsIList(collection))
				{
					foreach (var item in collection)
						((IList)list).Add(Clone(item));
				}
				else if(collection is IDictionary)
				{
					foreach (DictionaryEntry entry in (IDictionary)collection)
						((IDictionary)list).Add(entry.Key, Clone(entry.Value));
				}
				else
				{

					foreach (var item in collection)
					{
						var methods = list.GetType().GetMethods();
						foreach (var method in methods)
						{
							// This selects AddLast(T), which returns a node, rather than
							// AddLast(LinkedListNode<T>), which returns void, or a set's Add(T).
							if ((method.Name.Equals("AddLast") && !method.ReturnType.Name.Equals("Void")) || (method.Name.Equals("Add") && method.GetParameters().Length == 1))
								method.Invoke(list, new[] { Clone(item) });
						}
					}
				}
				
				field.SetValue(result, list);
			}
		}

		return result;
	}
}
