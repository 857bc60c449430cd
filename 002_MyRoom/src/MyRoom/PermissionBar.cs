/*
 * A highlightable list bar that shows one friend through a CharacterBar. Setting MetaData casts
 * the value to BarMetaData and passes its friend info straight to the character bar. The static
 * comparers take the same boxed BarMetaData objects so a list can order bars by name, level or
 * job.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public class PermissionBar : HighlightBarBase
    {
        /// <summary>
        /// Holds the friend shown by one bar. The parameterless constructor leaves friend_info
        /// null, so such an instance fails in the MetaData setter and in every comparer unless
        /// friend_info is assigned first.
        /// </summary>
        public class BarMetaData
        {
            public FriendInfo friend_info;

            public BarMetaData() { }

            public BarMetaData( FriendInfo friend_info )
            {
                this.friend_info = friend_info;
            }
        }

        /// <summary>
        /// Must be assigned in the inspector; the MetaData setter dereferences it on every
        /// assignment.
        /// </summary>
        [SerializeField] CharacterBar m_character_bar;
        BarMetaData m_meta_data;

        override public object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // A value that is not a BarMetaData throws InvalidCastException here; a null value
                // passes the cast but then fails on the next line when friend_info is read.
                m_meta_data = (BarMetaData)value;
                m_character_bar.SetFriendInfo( m_meta_data.friend_info );
            }
        }

        /// <summary>
        /// 名前など様々な文字の昇順に並び替える
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static int NameAZSort( object object1, object object2 )
        {
            var data_1 = (BarMetaData)object1;
            var data_2 = (BarMetaData)object2;

            // Ordinal comparison orders by UTF-16 code units with no culture rules, so for example
            // "B" sorts before "a" because uppercase letters have lower codes.
            return string.CompareOrdinal( data_1.friend_info.inCharaName, data_2.friend_info.inCharaName );
        }

        /// <summary>
        /// レベルの昇順に並び替える
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static int LevelAscendingSort( object object1, object object2 )
        {
            var data_1 = (BarMetaData)object1;
            var data_2 = (BarMetaData)object2;

            // Subtraction gives the sign the sort needs: levels 5 and 3 give 2, so the level 5 bar
            // sorts after the level 3 bar.
            return data_1.friend_info.inLevel - data_2.friend_info.inLevel;
        }

        /// <summary>
        /// レベルの降順に並び替える
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static int LevelDescendingSort( object object1, object object2 )
        {
            // Negating the ascending result reverses the order: levels 5 and 3 give -2, so the
            // level 5 bar now comes first.
            return -LevelAscendingSort( object1, object2 );
        }

        /// <summary>
        /// 役職に並び変える
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public static int JobSort( object object1, object object2 )
        {
            var data_1 = (BarMetaData)object1;
            var data_2 = (BarMetaData)object2;

            // Orders by the numeric job number in ascending order, so lower job numbers come
            // first, using the same subtraction as the level sort.
            return data_1.friend_info.inJobNo - data_2.friend_info.inJobNo;
        }
    }
}
