/*
 * Models a tile layout entity of the "TileLayouts" type, whose typed properties read and write
 * named fields through the base field accessors. The layout's content is not held on the entity;
 * GetContentAsync fetches the "Content" relation as a TileLayoutContent, which wraps a TilePattern
 * and a list of entity GUIDs. Both nested classes can fill every field with defaults through
 * InitializeAllFields, so new content starts with an empty pattern and no entities instead of
 * absent fields.
 */
namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    [EntityType
    (
        "TileLayouts",
        typeof(ITileLayoutEntity),
        typeof(TileLayoutEntity)
    )]
    public class TileLayoutEntity : Entity, ITileLayoutEntity
    {
        /// <summary>
        /// Grid description for a layout: column and row counts plus per-column and per-row span
        /// lists, each kept as a named field of the underlying FieldObject.
        /// </summary>
        public class TilePattern : FieldObject, ITilePattern
        {
            [Field("Columns")]
            public int Columns
            {
                get => GetField<int>(nameof(Columns));
                set => SetField(value, nameof(Columns));
            }
            [Field("ColumnSpans")]
            public IList<int> ColumnSpans
            {
                get => GetFieldArray<int>(nameof(ColumnSpans));
                set => SetFieldArray(value, nameof(ColumnSpans));
            }
            [Field("Name")]
            public string Name
            {
                get => (string) GetField(nameof(Name));
                set => SetField((JToken)value, nameof(Name));
            }
            [Field("Rows")]
            public int Rows
            {
                get => GetField<int>(nameof(Rows));
                set => SetField(value, nameof(Rows));
            }
            [Field("RowSpans")]
            public IList<int> RowSpans
            {
                get => GetFieldArray<int>(nameof(RowSpans));
                set => SetFieldArray(value, nameof(RowSpans));
            }

            /// <summary>
            /// Gives all five fields a value: zero counts, empty span lists and an empty name.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(Columns), 0);
                SetFieldArray(nameof(ColumnSpans), new List<int>());
                SetField(nameof(Name), (JToken)"");
                SetField(nameof(Rows), 0);
                SetFieldArray(nameof(RowSpans), new List<int>());
            }
        }

        public class TileLayoutContent : FieldObject, ITileLayoutContent
        {
            [Field("Pattern")]
            public ITilePattern Pattern
            {
                get => GetFieldObject<TilePattern, ITilePattern>(nameof(Pattern));
                set => SetFieldObject(value, nameof(Pattern));
            }
            [Field("Entities")]
            public IList<Guid> Entities
            {
                get => GetFieldArray<Guid>(nameof(Entities));
                set => SetFieldArray(value, nameof(Entities));
            }

            public override void InitializeAllFields()
            {
                // The nested pattern is initialized before it is attached, so the content's
                // Pattern field already carries every pattern default.
                TilePattern pattern = new TilePattern();
                pattern.InitializeAllFields();
                SetFieldObject(nameof(Pattern), pattern);

                SetFieldArray(nameof(Entities), new List<Guid>());
            }
        }

        public TileLayoutEntity() : base("TileLayouts")
        {
            // basic constructor
        }

        public TileLayoutEntity(IEntity source) : base(source)
        {
            // Construct from service response
        }

        /// <summary>
        /// Get a tile layout's content
        /// </summary>
        /// <returns>Returns an instance of ITileLayoutContent</returns>
        public Task<ITileLayoutContent> GetContentAsync()
        {
            // The generic arguments make TileLayoutContent the concrete type built from the
            // response, returned through ITileLayoutContent.
            return GetDataRelationAsync<TileLayoutContent, ITileLayoutContent>("Content", true);
        }
    }
}
