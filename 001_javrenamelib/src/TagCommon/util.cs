/*
 * Defines the tag kinds and static helpers that convert a kind to a display column name, to a
 * lowercase key name, and back from a key name. ClassKeyName and KeyNameToClass are inverses for
 * the seven defined kinds. Unknown inputs fall back to "unknown" and to Tag respectively, so a
 * round trip loses information outside that set. GetTagTypes returns the kinds in numeric order,
 * and IsVirtual marks the one kind that is not saved.
 */
using System;
using System.Linq;
using System.Management.Automation;
using javrenamelib;
using System.Windows.Forms;

namespace TagCommon
{
    // タグの種類
    public enum TagType
    {
        Tag = 0,
        Genre = 1,
        Series = 2,
        Cast = 3,
        Seller = 4,
        Label = 5,
        /// <summary>
        /// Value 100 keeps ProductCode outside the contiguous range 0 to 5 used by the saved kinds.
        /// </summary>
        ProductCode = 100, // 仮想的なタグ
    }

    public class TagTypes
    {
        /// <summary>
        /// タグ名一覧上に表示する列名
        /// </summary>
        public static string ClassName(TagType c)
        {
            switch (c)
            {
                case TagType.Tag:
                    return "タグ";
                case TagType.Genre:
                    return "ジャンル";
                case TagType.Series:
                    return "シリーズ";
                case TagType.Cast:
                    return "出演者";
                case TagType.Seller:
                    return "メーカー／販売者";
                case TagType.Label:
                    return "レーベル";
                case TagType.ProductCode:
                    return "型番";
                // An integer cast to TagType outside the defined values gets this label instead of
                // an exception.
                default:
                    return "非サポート";
            }
        }

        /// <summary>
        /// タグ種別に対応するキー名
        /// </summary>
        public static string ClassKeyName(TagType c)
        {
            switch (c)
            {
                case TagType.Tag:
                    return "tag";
                case TagType.Genre:
                    return "genre";
                case TagType.Series:
                    return "series";
                case TagType.Cast:
                    return "cast";
                case TagType.Seller:
                    return "seller";
                case TagType.Label:
                    return "label";
                case TagType.ProductCode:
                    return "productcode";
                default:
                    return "unknown";
            }
        }
        public static TagType KeyNameToClass(string key)
        {
            switch (key)
            {
                case "tag":
                    return TagType.Tag;
                case "genre":
                    return TagType.Genre;
                case "series":
                    return TagType.Series;
                case "cast":
                    return TagType.Cast;
                case "seller":
                    return TagType.Seller;
                case "label":
                    return TagType.Label;
                case "productcode":
                    return TagType.ProductCode;
                // An unrecognised key, including the "unknown" that ClassKeyName returns, becomes
                // Tag rather than failing. Matching is case-sensitive.
                default:
                    return TagType.Tag;
            }
        }

        /// <summary>
        /// タグの種類一覧をソートして返す。
        /// </summary>
        public static TagType[] GetTagTypes() {
            TagType[] rval = new TagType[]{
                TagType.Tag,TagType.Genre, 
                TagType.Cast,TagType.Series,
                TagType.Seller, TagType.Label,
                TagType.ProductCode};

            // Sorting by numeric value moves Series (2) ahead of Cast (3) and puts ProductCode
            // (100) last. Subtraction cannot overflow at these magnitudes.
            Array.Sort(rval, (TagType a, TagType b) => (int)a - (int)b);
            return rval;
        }
        /// <summary>
        /// Equals the count of saved kinds, Tag through Label, not the highest enum value, which is
        /// 100.
        /// </summary>
        public static int TagTypeMax = 6;

        /// <summary>
        /// データに保存不要の場合（基本情報している場合）trueを返す
        /// </summary>
        public static bool IsVirtual(TagType type)
        {
            return (type==TagType.ProductCode);
        }
    }
}
