using System;

namespace AdventureMiner
{
    /// <summary>
    /// One column of a level table, read by level; levels past the table's rows are computed too.
    /// </summary>
    public class TableColumn<T>
    {
        private readonly Func<int, T> valueAt;

        public TableColumn(int count, Func<int, T> valueAt)
        {
            Count = count;
            this.valueAt = valueAt;
        }

        public int Count { get; }

        public T this[int level] => valueAt(level);
    }
}
