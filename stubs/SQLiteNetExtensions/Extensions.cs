// Stand-in for SQLiteNetExtensions' read extensions (not served): GetChild/GetChildren load the related rows
// of an entity through its foreign keys with sqlite-net-pcl; "recursive" also loads the CascadeRead relations of those rows.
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
            => LoadChildren(conn, element, recursive, new HashSet<object>());

        public static void GetChild<T>(this SQLiteConnection conn, T element, Expression<Func<T, object>> propertyExpression, bool recursive = false)
            => conn.GetChild(element, propertyExpression.GetProperty(), recursive);

        public static void GetChild<T>(this SQLiteConnection conn, T element, PropertyInfo relationshipProperty, bool recursive = false)
            => LoadChild(conn, element, relationshipProperty, recursive, new HashSet<object>());

        private static void LoadChildren(SQLiteConnection conn, object element, bool recursive, HashSet<object> loaded)
        {
            // a row is loaded once per call (by table and primary key), so relations that lead back end there
            if (element == null || !loaded.Add((element.GetType(), conn.GetMapping(element.GetType()).PK?.GetValue(element) ?? element)))
            {
                return;
            }

            foreach (var property in element.GetType().GetProperties().Where(p => p.GetCustomAttribute<RelationshipAttribute>() != null))
            {
                LoadChild(conn, element, property, recursive, loaded);
            }
        }

        private static void LoadChild(SQLiteConnection conn, object element, PropertyInfo property, bool recursive, HashSet<object> loaded)
        {
            var relationship = property.GetCustomAttribute<RelationshipAttribute>();
            var type = element.GetType();
            object value;

            if (relationship is OneToManyAttribute)
            {
                var childType = property.PropertyType.IsArray
                    ? property.PropertyType.GetElementType()
                    : property.PropertyType.GetGenericArguments()[0];
                var children = FindByForeignKey(conn, childType, ForeignKeyOf(childType, type, relationship.ForeignKey), PrimaryKeyValue(conn, element));
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
                children.ForEach(c => list.Add(c));
                value = list;
                if (recursive && relationship.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                {
                    children.ForEach(c => LoadChildren(conn, c, true, loaded));
                }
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

                if (recursive && value != null && relationship.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                {
                    LoadChildren(conn, value, true, loaded);
                }
            }

            property.SetValue(element, value);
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
