/*
 * Holds the working list of connections and builds cached views of it on demand: an array copy, a
 * map from group key to group entry and a map from child ID to parent connection. Every mutating
 * method goes through the IsDirty setter. That setter drops all three caches, clears the sorted
 * flag and raises Dirty, so the next read rebuilds from List. Sort orders List in place and reruns
 * only after a change or when forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{



    public class InternalConnectionList
    {
        Connection[] array;
        private Dictionary<string, Connection> groups = null;

        private readonly object groupsLock = new object();
        private readonly object parentsLock = new object();

        public event Action Dirty;
        public List<Connection> List { get; } = new List<Connection>();
        public int Count => List.Count;


        public Dictionary<string, Connection> GroupsCached
        {
            get
            {
                if (groups != null) return groups;
                lock (groupsLock)
                    try
                    {
                        // Maps each GroupMain value to the first group entry with that value, in
                        // List order. If this query throws, the fallback copies List before
                        // filtering; if that also throws, the exception reaches the caller.
                        return groups = List
                            .Where(c => c != null && c.ConnectionType == ConnectionType.Group)
                            .ToList()
                            .GroupBy(t => t.GroupMain, r => r)
                            .ToDictionary(t => t.Key, f => f.FirstOrDefault());
                    }
                    catch
                    {
                        return groups = List.ToList().Where(c => c != null && c.ConnectionType == ConnectionType.Group)
                            .GroupBy(t => t.GroupMain, r => r).ToDictionary(t => t.Key, f => f.FirstOrDefault());
                    }
            }
        }


        bool isSorted;
        bool isSorting;

        public bool IsDirty
        {
            get => !isSorted;
            private set
            {
                // Assigning false does nothing; only Sort sets isSorted back to true.
                if (!value) return;

                isSorted = false;

                array = null;
                // The dictionary instance is cleared as well as dropped, so a caller still holding
                // an earlier GroupsCached result sees it empty.
                groups?.Clear();
                groups = null;
                Parents = null;

                this.Dirty?.Invoke();
            }
        }

        public Dictionary<Guid, Connection> ParentsCached
        {
            get
            {
                if (Parents != null) return Parents;
                lock (parentsLock)
                    try
                    {
                        // Keys are child IDs. When several parents list the same child ID, the
                        // parent earliest in List wins: parents A then B that both hold child X
                        // give X mapped to A.
                        return Parents = this.List.Where(c => c != null && c.HasChildren)
                            .ToArray()
                            .SelectMany(parentConnection =>
                                parentConnection.Children.Select(childConnection => new
                                    {KeyChild = childConnection.ID, ValueParent = parentConnection}))
                            .GroupBy(kv => kv.KeyChild)
                            .ToDictionary(kv => kv.Key, kv => kv.FirstOrDefault().ValueParent);
                    }
                    catch
                    {
                        return Parents = this.List.ToArray()
                            .Where(c => c != null && c.HasChildren)
                            .SelectMany(parentConnection =>
                                parentConnection.Children.Select(childConnection => new
                                {
                                    KeyChild = childConnection.ID, ValueParent = parentConnection
                                }))
                            .GroupBy(kv => kv.KeyChild)
                            .ToDictionary(kv => kv.Key, kv => kv.FirstOrDefault().ValueParent);
                    }
            }
        }

        private Dictionary<Guid, Connection> Parents
        {
            get;
            set;
        }


        public void Add(Connection connection)
        {
            if (connection == null) return;
            this.List.Add(connection);
            this.IsDirty = true;
        }


        public void AddRange(Connection[] connections)
        {
            if (connections == null || connections.Length == 0) return;


            this.List.AddRange(connections);

            this.IsDirty = true;
        }

        public void Clear(bool dispose = true)
        {
            // Null entries are skipped when disposing. Pass false to empty the list without
            // disposing the connections.
            if (dispose)
                this.List.ForEach(c => c?.Dispose());

            this.List.Clear();

            this.IsDirty = true;
        }

        public void MarkAsDirty()
        {
            this.IsDirty = true;
        }

        public void Remove(Connection connection)
        {
            if (connection == null)
                return;

            this.List.Remove(connection);

            this.IsDirty = true;
        }

        public void RemoveAll(Predicate<Connection> match)
        {
            this.List.RemoveAll(match);

            this.IsDirty = true;
        }


        public void Sort(bool forceSort = false)
        {
            try
            {

                // isSorting stops a nested call made while a sort is running. An empty list
                // returns without setting isSorted, so it stays dirty.
                if (isSorting) return;

                if (this.List.Count == 0) return;

                if (isSorted && !forceSort)
                    return;

                isSorting = true;

                this.SortConnections();


                // Only the array cache is dropped here, because its order follows List; the group
                // and parent maps are kept.
                array = null;

                isSorted = true;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the finally block resets isSorting so later
                // calls are not blocked.
                LogManager.LogDebug(ex, false, true);
            }
            finally
            {
                isSorting = false;
            }
        }




        public Connection[] ToArray()
        {
            // Every caller gets the same cached array until the list is changed or sorted again.
            return array ?? (array = this.List.ToArray());
        }


        private void SortConnections()
        {
            VariableManager.Initialize();

            try
            {
                // A failure in List.Sort is logged here rather than in Sort, so Sort still marks
                // the list as sorted afterwards.
                this.List.Sort(ConnectionManager.SortConnection);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
            }
        }
    }
}
