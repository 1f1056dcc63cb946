// Stand-in for SQLiteNetExtensions' read extensions (not served): GetChild/GetChildren load the related rows
// of an entity through its foreign keys with sqlite-net-pcl (GetChild the relationship asked for, GetChildren all of
// the entity's) and set the inverse side of OneToMany and OneToOne relations; "recursive" also loads the CascadeRead
// relations of the rows loaded. Within a call each row (type, primary key) is one instance, loaded once.
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReflectionExtensions
    {
        public static PropertyInfo GetProperty<T>(this Expression<Func<T, object>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return (PropertyInfo)((MemberExpression)body).Member;
        }
    }

    public static class ReadOperations
    {
        public static void GetChildren<T>(this SQLiteConnection conn, T element, bool recursive = false)
            => LoadChildren(conn, element, recursive, NewCache(conn, element), all: true);

        public static void GetChild<T>(this SQLiteConnection conn, T element, Expression<Func<T, object>> propertyExpression, bool recursive = false)
            => conn.GetChild(element, propertyExpression.GetProperty(), recursive);

        public static void GetChild<T>(this SQLiteConnection conn, T element, PropertyInfo relationshipProperty, bool recursive = false)
            => LoadChild(conn, element, relationshipProperty, recursive, NewCache(conn, element));

        private static Dictionary<(Type, object), object> NewCache(SQLiteConnection conn, object element)
            => element == null ? new() : new() { [Key(conn, element)] = element };

        private static (Type, object) Key(SQLiteConnection conn, object row)
            => (row.GetType(), conn.GetMapping(row.GetType()).PK?.GetValue(row) ?? row);

        // the row's instance of this call: a row met again is the instance met first (its relations are loaded there)
        private static object Known(SQLiteConnection conn, object row, Dictionary<(Type, object), object> cache, List<object> added)
        {
            if (row == null)
            {
                return null;
            }

            var key = Key(conn, row);
            if (cache.TryAdd(key, row))
            {
                added.Add(row);
            }

            return cache[key];
        }

        private static void LoadChildren(SQLiteConnection conn, object element, bool recursive, Dictionary<(Type, object), object> cache, bool all)
        {
            if (element == null)
            {
                return;
            }

            foreach (var property in element.GetType().GetProperties().Where(p => p.GetCustomAttribute<RelationshipAttribute>() is { } r
                && (all || r.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))))
            {
                LoadChild(conn, element, property, recursive, cache);
            }
        }

        private static void LoadChild(SQLiteConnection conn, object element, PropertyInfo property, bool recursive, Dictionary<(Type, object), object> cache)
        {
            var relationship = property.GetCustomAttribute<RelationshipAttribute>();
            var type = element.GetType();
            var added = new List<object>();
            object value;

            // Only OneToMany, ManyToOne and OneToOne are handled here, while SQLiteNetExtensions
            // also loads ManyToMany relations through their intermediate table.
            if (relationship is OneToManyAttribute)
            {
                var childType = property.PropertyType.IsArray
                    ? property.PropertyType.GetElementType()
                    : property.PropertyType.GetGenericArguments()[0];
                var children = FindByForeignKey(conn, childType, ForeignKeyOf(childType, type, relationship.ForeignKey), PrimaryKeyValue(conn, element))
                    .Select(c => Known(conn, c, cache, added)).ToList();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
                children.ForEach(c => list.Add(SetInverse(c, relationship, type, element)));
                value = list;
            }
            else
            {
                var targetType = property.PropertyType;
                var ownForeignKey = ForeignKeyOf(type, targetType, relationship.ForeignKey, required: relationship is ManyToOneAttribute);
                if (ownForeignKey != null)
                {
                    var key = ownForeignKey.GetValue(element);
                    value = key == null ? null : conn.Find(key, conn.GetMapping(targetType));
                }
                else
                {
                    value = FindByForeignKey(conn, targetType, ForeignKeyOf(targetType, type, null), PrimaryKeyValue(conn, element)).FirstOrDefault();
                }

                value = Known(conn, value, cache, added);
                if (relationship is OneToOneAttribute && value != null)
                {
                    SetInverse(value, relationship, type, element);
                }
            }

            property.SetValue(element, value);
            if (recursive)
            {
                added.ForEach(row => LoadChildren(conn, row, true, cache, all: false));
            }
        }

        // the inverse side: the property named in the attribute, else the relationship of the row's type back to the element's type
        private static object SetInverse(object row, RelationshipAttribute relationship, Type type, object element)
        {
            var inverse = relationship.InverseProperty != null
                ? row.GetType().GetProperty(relationship.InverseProperty)
                : row.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == type && p.GetCustomAttribute<RelationshipAttribute>() != null);
            inverse?.SetValue(row, element);
            return row;
        }

        private static object PrimaryKeyValue(SQLiteConnection conn, object element)
            => conn.GetMapping(element.GetType()).PK.GetValue(element);

        private static List<object> FindByForeignKey(SQLiteConnection conn, Type type, PropertyInfo foreignKey, object key)
        {
            var mapping = conn.GetMapping(type);
            var column = mapping.FindColumnWithPropertyName(foreignKey.Name).Name;
            return conn.Query(mapping, $"select * from \"{mapping.TableName}\" where \"{column}\" = ?", key);
        }

        private static PropertyInfo ForeignKeyOf(Type type, Type foreignType, string name, bool required = true)
        {
            var foreignKey = name != null
                ? type.GetProperty(name)
                : type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == foreignType);
            if (foreignKey == null && required)
            {
                throw new InvalidOperationException($"No foreign key from {type.Name} to {foreignType.Name}");
            }

            return foreignKey;
        }
    }
}
