/*
 * Tracks which tagged objects are inside a trigger volume and raises enter and exit events.
 * Objects reported through OnObjectStayInSensor pass the optional ObjectSensor filter and are
 * buffered per tag. Update then diffs that buffer against the current contents, firing ObjectExit
 * for objects no longer reported and ObjectEnter for new ones, and empties the buffer. An object
 * stays contained only while stay reports for it keep arriving between consecutive Update calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorriTra.AI {
    public class ColliderTagSensor : ITagSensor {
        #region ITagSensor
        /// <summary>
        /// Per-tag buffer of objects reported since the last Update; Update empties the lists but
        /// keeps their keys.
        /// </summary>
        private Dictionary<string, List<object>>    m_ToContainObjects      = new Dictionary<string, List<object>>();
        /// <summary>
        /// Per-tag objects currently considered inside; each object appears at most once per tag.
        /// </summary>
        private Dictionary<string, List<object>>    m_ContainedObjects      = new Dictionary<string, List<object>>();

        public ITagObjectSensor                     ObjectSensor            { get; set; }
        public IPointChecker                        PointChecker            { get; set; }

        private EventHandler<TagSensorEventArgs>    m_ObjectEnter;
        public event EventHandler<TagSensorEventArgs> ObjectEnter           { add { m_ObjectEnter += value; } remove { m_ObjectEnter -= value; } }

        protected void                              TriggerObjectEnter(TagSensorEventArgs arg) {
            if (m_ObjectEnter != null) {
                m_ObjectEnter(this, arg);
            }
        }

        private EventHandler<TagSensorEventArgs>    m_ObjectExit;
        public event EventHandler<TagSensorEventArgs> ObjectExit            { add { m_ObjectExit += value; } remove { m_ObjectExit -= value; } }

        protected void                              TriggerObjectExit(TagSensorEventArgs arg) {
            if (m_ObjectExit != null) {
                m_ObjectExit(this, arg);
            }
        }

        public int                                  Count                   { get { return m_ContainedObjects.Sum(p => p.Value.Count); } }

        public bool                                 ContainObject(object value) {
            return m_ContainedObjects.Any(p => p.Value.Contains(value));
        }
        /// <summary>
        /// Needs PointChecker set; the view assigns one in Awake.
        /// </summary>
        public bool                                 ContainsPoint           (UnityEngine.Vector3 point) {
            return PointChecker.ContainsPoint(point);
        }

        public int                                  CountContainedObjectWithTags(string tag) { 
            if (string.IsNullOrEmpty(tag)) {
                return 0;
            }

            if (m_ContainedObjects.ContainsKey(tag)) {
                return m_ContainedObjects[tag].Count;
            }

            return 0;
        }

        public object                               GetFirstObjectWithTag(string tag) {
            if (string.IsNullOrEmpty(tag)) {
                return null;
            }

            // A tag whose objects have all left still has a key but an empty list, hence the Count
            // check.
            if (m_ContainedObjects.ContainsKey(tag) && m_ContainedObjects[tag].Count > 0) {
                return m_ContainedObjects[tag][0];
            }

            return null;
         }

        public void                                 OnObjectStayInSensor(object collider, string tag) {
            // With no ObjectSensor set, every reported object is accepted.
            if (ObjectSensor != null && !ObjectSensor.IsObjectSensed(collider, tag)) {
                return;
            }

            if (!m_ToContainObjects.ContainsKey(tag)) {
                m_ToContainObjects.Add(tag, new List<object>());
            }

            // The same object may be buffered several times in one frame; Update adds it only
            // once.
            m_ToContainObjects[tag].Add(collider);
        }

        #endregion

        internal void Update() {
            //Removed out of sight objects
            foreach (var pair in m_ContainedObjects) {
                // Only tags never buffered take this branch, because buffered keys survive the
                // clear; for them every contained object exits.
                if (!m_ToContainObjects.ContainsKey(pair.Key)) {
                    foreach (object o in pair.Value) {
                        TriggerObjectExit(new TagSensorEventArgs(pair.Key, o));
                    }
                    m_ContainedObjects[pair.Key].Clear();
                } else {
                    List<object> objects = m_ToContainObjects[pair.Key];

                    // Walks backwards so RemoveAt does not shift entries still to be visited.
                    // Example: contained [A, B] with buffered [B] fires Exit for A and leaves [B];
                    // an empty buffer from a quiet frame removes both.
                    for (int i = pair.Value.Count - 1; i >= 0; --i) {
                        object o = pair.Value[i];

                        if (!objects.Contains(o)) {
                            pair.Value.RemoveAt(i);
                            TriggerObjectExit(new TagSensorEventArgs(pair.Key, o));
                        }
                    }
                }
            }

            //Add objects
            foreach (var pair in m_ToContainObjects) {
                if (!m_ContainedObjects.ContainsKey(pair.Key)) {
                    m_ContainedObjects.Add(pair.Key, new List<object>());
                }

                foreach (object o in pair.Value) {
                    if (!m_ContainedObjects[pair.Key].Contains(o)) {
                        m_ContainedObjects[pair.Key].Add(o);

                        TriggerObjectEnter(new TagSensorEventArgs(pair.Key, o));
                    }
                }

                // Clearing the list rather than the dictionary keeps the key, so the next Update
                // sees an empty buffer for this tag and removes its objects unless they are
                // reported again.
                pair.Value.Clear();
            }
        }
    }
}
