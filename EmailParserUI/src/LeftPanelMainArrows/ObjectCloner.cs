/*
 * Makes a deep copy of an Item by creating a new object of its runtime type through its
 * parameterless constructor and copying every public property by reflection. List properties get a
 * fresh list of the same type. In that list, Field and Filter entries are cloned by calling this
 * method again, ICloneable entries through Clone, and other entries are shared. Outside lists,
 * ICloneable values are cloned and all other values are copied as they are.
 */
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace EmailParserUI.LeftPanelMainArrows {
    public static class ObjectCloner {
        public static ApiClient.Model.Item CloneItem(ApiClient.Model.Item source_object) {
            // Create an object instance of one type.
            var instance = Activator.CreateInstance(source_object.GetType());

            // The new object has the same runtime type as the source, so this cast succeeds for
            // any Item subclass.
            var destination_object = instance as ApiClient.Model.Item;

            List<PropertyInfo> destination_props_list = new List<PropertyInfo>(destination_object.GetType().GetProperties());
            List<PropertyInfo> source_props_list = new List<PropertyInfo>(source_object.GetType().GetProperties());

            // Sorting both lists by name lets index i pair each source property with the
            // destination property of the same name; both lists come from the same type, so they
            // match one to one.
            destination_props_list.Sort((PropertyInfo a, PropertyInfo b) => a.Name.CompareTo(b.Name));
            source_props_list.Sort((PropertyInfo a, PropertyInfo b) => a.Name.CompareTo(b.Name));

            // Loop through the source properties.
            for (int i = 0; i < source_props_list.Count; i++) {
                var source_prop = source_props_list[i];
                var target_prop = destination_props_list[i];

                // check if this is list
                if (source_prop.PropertyType.GetInterface("IList", true) != null) {
                    var list_objects = (IList)source_prop.GetValue(source_object);
                    if (list_objects == null) {
                        target_prop.SetValue(destination_object, null);
                        continue;
                    }
                    // create list of the new type
                    target_prop.SetValue(destination_object, Activator.CreateInstance(source_prop.PropertyType));
                    // populate the new list
                    var target_list_objects = (IList)target_prop.GetValue(destination_object);
                    // Each element is handled by its own runtime type, not by the list's declared
                    // element type.
                    foreach (var item in list_objects) {

                        // Cloning nested fields keeps the copied list from sharing Field objects
                        // with the original.
                        if (item is ApiClient.Model.Fields.Field) {
                            target_list_objects.Add(ObjectCloner.CloneItem(item as ApiClient.Model.Fields.Field));

                        } else if (item is ApiClient.Model.Filters.Filter) {
                            target_list_objects.Add(ObjectCloner.CloneItem(item as ApiClient.Model.Filters.Filter));


                        }

                        else {
                            var check_type  = item.GetType().GetInterface("ICloneable", true);
                            if (check_type != null) {
                                var custom_item = item as ICloneable;
                                target_list_objects.Add(custom_item.Clone());
                            }
                            else {
                                // Value types are copied here, but reference-type elements stay
                                // shared with the source list.
                                target_list_objects.Add(item);
                            }
             
                        }
          

                    }
                } else {
                    var copyable = source_prop.PropertyType.GetInterface("ICloneable", true);
                    // A null value goes to the else branch, so the copy also gets null.
                    if (copyable != null && source_prop.GetValue(source_object) != null) {
                        var cloneable = source_prop.GetValue(source_object) as ICloneable;
                        target_prop.SetValue(destination_object, cloneable.Clone());
                    } else {
                        target_prop.SetValue(destination_object, source_prop.GetValue(source_object));
                    }

                }
            }

            // Callers get the copy typed as Item and must cast it to the concrete type.
            return destination_object;

        }



    }

}
