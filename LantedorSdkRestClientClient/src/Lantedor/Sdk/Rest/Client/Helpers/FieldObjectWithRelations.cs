/*
 * Extends the field object with relation access: each getter hands ROParent a relation id and a
 * tracker factory, then returns that tracker's value task without awaiting it.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class FieldObjectWithRelations : FieldObject
    {
        public Task<ObservableCollection<U>> GetFieldObjectRelationAsync<T, U>(string relationId, string elementId, bool readOnly, bool allowValueUpdate) where T : FieldObject, new() where U : class, IFieldObject
        {
            // The lambda defers building the tracker, so its arguments are used only if
            // GetRelation invokes it.
            var relation = ROParent.GetRelation(relationId, () => new RelationFieldObjectTracker<T, U>(ROParent, relationId, elementId, readOnly, allowValueUpdate));
            return relation.GetValueAsync();
        }

        public Task<T> GetDataRelationAsync<T>(string relationId, string fieldId) where T : struct
        {
            var relation = ROParent.GetRelation(relationId, () => new RelationObjectTracker<T>(ROParent, relationId, fieldId));
            return relation.GetValueAsync();
        }

        /// <summary>
        /// Copies nothing beyond what base.LoadFrom copies.
        /// </summary>
        internal void LoadFrom(FieldObjectWithRelations source)
        {
            base.LoadFrom(source);
        }
    }
}
