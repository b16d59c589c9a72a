/*
 * Copies a Course into NodeMetaData.Course as a dictionary of its public instance fields marked
 * ExportForMetaData, keyed by field name. AddFieldsToDictionary recurses into List<T> fields and
 * turns each element into its own dictionary the same way. Other fields are stored exactly as
 * GetValue returns them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;

namespace Caffeine.Editor.Views.Courses
{
	public static class CourseMetaData
	{
		public static void AddCourseMetaData(this NodeMetaData metaData, Runtime.Course.Course course)
		{
			// A null course leaves metaData.Course as it was.
			if (course == null) return;

			Dictionary<string, object> data = new Dictionary<string, object>();
			AddFieldsToDictionary(course, data);
			
			metaData.Course = data;
		}

		internal static void AddFieldsToDictionary(object obj, Dictionary<string, object> dict)
		{
			System.Type type = obj.GetType();
        
			FieldInfo[] allFields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);

			// Only public instance fields with the attribute are kept; properties and non-public
			// fields are never exported.
			allFields = allFields.Where(f => System.Attribute.IsDefined(f, typeof(Caffeine.Editor.CustomAttributes.ExportForMetaData))).ToArray();
			
			foreach (var field in allFields)
			{
				if (field == null) 
				{
					continue;
				}
				
				// Only List<T> is expanded, so arrays and other collections are stored whole: a
				// List<T> field holding two items becomes a list of two dictionaries with each
				// item's marked fields.
				if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					object list = field.GetValue(obj);
					List<object> listDicts = new List<object>();
					System.Collections.IEnumerable enumerable = list as System.Collections.IEnumerable;
					// Needs the list and each of its items to be non-null, since a null item
					// reaches GetType in the recursive call.
					foreach (var item in enumerable)
					{
						Dictionary<string, object> itemDict = new Dictionary<string, object>();
						AddFieldsToDictionary(item, itemDict);
						listDicts.Add(itemDict);
					}
					dict[field.Name] = listDicts;
				}
				else
				{
					dict[field.Name] = field.GetValue(obj);
				}
			}
		}
	}
}
