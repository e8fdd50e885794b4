/*
 * Maps enum members to and from the text in their Description attributes, falling back to the
 * member name both ways, so labels can be shown and parsed back into values.
 */
using System.ComponentModel;
using System.Reflection;

namespace NotificationPortal
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            // An undefined numeric value has no matching field, so field is null and the number's
            // own string is returned.
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }

        public static TEnum GetValueFromDescription<TEnum>(string description) where TEnum : Enum
        {
            // Fields are checked in declaration order, description before name; with no match the
            // lowest-valued member comes back, e.g. SortKeyItem.Name for unknown text.
            foreach (var field in typeof(TEnum).GetFields())
            {
                // Enumメンバーのカスタム属性として設定されているDescription属性を取得し、説明文と一致するかを確認する。
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute != null && attribute.Description == description)
                    {
                        return (TEnum)field.GetValue(null)!;
                    }
                }

                // Enumメンバー名と一致するかどうかを確認する。
                if (field.Name == description)
                {
                    return (TEnum)field.GetValue(null)!;
                }
            }

            // 該当するものがなかったら、最初の列挙型の値を返す。
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().First();
        }
    }
}
