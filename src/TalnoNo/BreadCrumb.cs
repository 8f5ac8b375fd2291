using System;

using SFML.Audio;
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
    /// <summary>
    /// A node for the pathfinding algorithm.
    /// </summary>
    public class BreadCrumb : IComparable<BreadCrumb>
    {
        /// <summary>
        /// X position.
        /// </summary>
        public int posX;
        /// <summary>
        /// Y position.
        /// </summary>
        public int posY;
        /// <summary>
        /// The previous node in the series.
        /// </summary>
        public BreadCrumb next;

        /// <summary>
        /// Whether this node is on the closed list.
        /// </summary>
        public bool onClosedList;
        /// <summary>
        /// Whether this node is on the open list.
        /// </summary>
        public bool onOpenList;

        /// <summary>
        /// The cost (distance) of this node from the end.
        /// </summary>
        public int cost = int.MaxValue;

        /// <summary>
        /// Sets up a new instance of the BreadCrumb object.
        /// </summary>
        /// <param name="x">X Position.</param>
        /// <param name="y">Y Position.</param>
        public BreadCrumb(int x, int y)
        {
            // Grid coordinates of this node; Equals and GetHashCode depend only on these two
            // fields.
            posX = x;
            posY = y;
        }

        /// <summary>
        /// Sets up a new instance of the BreadCrumb object.
        /// </summary>
        /// <param name="x">X Position.</param>
        /// <param name="y">Y Position.</param>
        /// <param name="parent">The previous BreadCrumb in the series.</param>
        public BreadCrumb(int x, int y, BreadCrumb parent)
        {
            posX = x;
            posY = y;
            // Following next from any crumb walks back through the chain of crumbs that produced
            // it.
            next = parent;
        }

        #region Equality Members

        /// <summary>
        /// Returns whether this breadcrumb has the same value as a given object.
        /// </summary>
        /// <param name="obj">Object to check against.</param>
        public override bool Equals(object obj)
        {
            // Equality uses only the grid position. Cost, list flags and the next link are
            // ignored, so two crumbs for the same cell are equal.
            return obj is BreadCrumb ? (((BreadCrumb)obj).posX == posX && ((BreadCrumb)obj).posY == posY) : false;
        }

        /// <summary>
        /// Returns whether this breadcrumb has the same value as a given breadcrumb.
        /// </summary>
        /// <param name="breadcrumb">Breadcrumb to check against.</param>
        public bool Equals(BreadCrumb breadcrumb)
        {
            return breadcrumb.posX == posX && breadcrumb.posY == posY;
        }

        #endregion

        /// <summary>
        /// Returns a hash code built from the position.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the text form so it agrees with Equals. The space keeps (3,12) as "3 12"
            // apart from (31,2) as "31 2".
            return (posX + " " + posY).GetHashCode();
        }

        /// <summary>
        /// Compares the current instance with another BreadCrumb and returns an
        /// integer that indicates whether the current instance precedes, follows,
        /// or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">BreadCrumb to compare against.</param>
        public int CompareTo(BreadCrumb other)
        {
            // Orders by cost only, so crumbs at different cells with equal cost compare as 0 while
            // Equals says they differ. Crumbs whose cost was never set keep int.MaxValue and sort
            // last.
            return this.cost.CompareTo(other.cost);
        }
    }
}
