/*
 * xUnit tests that pin down how a display schema turns objects into JSON. Each test builds
 * Newtonsoft tokens from a few shared schemas and fixtures and compares their compact text with
 * expected strings. The person and book schemas cover selection by name, nesting and lists. A
 * separate schema binds the same properties many times to check each enum, date and string format,
 * including a custom formatter. Later tests cover schema copying and inheritance, parsing of
 * request parameters, and wrapping a list in a JsonResult.
 */
using System.ComponentModel;
using Cyvatra.Libraries.CSharp.DisplaySchema.Abstractions;
using Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes;
using Cyvatra.Libraries.CSharp.DisplaySchema.Enums;
using Cyvatra.Libraries.CSharp.DisplaySchema.Parameters;
using Cyvatra.Libraries.CSharp.DisplaySchema.Strings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyvatra.Libraries.CSharp.DisplaySchema.Tests
{
    public class DisplaySchemaTests
    {
        public enum Genre
        {
            /// <summary>
            /// The two attributes give the Description and EnumMember formats distinct texts, and
            /// the explicit 3 makes the Value output differ from the member's position, which is 0.
            /// </summary>
            [Description("Science fiction")]
            [System.Runtime.Serialization.EnumMember(Value = "sci-fi")]
            SciFi = 3,
        }

        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        public class Book
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public Genre Genre { get; set; }
            public DateTime? Printed { get; set; }
            public DateTimeOffset? Published { get; set; }
            public Person Author { get; set; }
            public List<Person> Readers { get; set; }
        }

        public class Novel : Book
        {
            public string Series { get; set; }
        }

        /// <summary>
        /// Custom formatter written as an explicit interface implementation: whatever Prepare
        /// returns is written into the JSON, so the upper binding yields the title in capitals with
        /// its spaces kept.
        /// </summary>
        private class Upper : IDisplayValueFormatter<string>
        {
            object IDisplayValueFormatter<string>.Prepare(string value)
            {
                return value.ToUpperInvariant();
            }
        }

        private static readonly DisplaySchema<Person> _people = new DisplaySchema<Person>
        {
            { "name", p => p.Name },
            { "age", p => p.Age },
        };

        /// <summary>
        /// Because id is Always visible, a field list naming nothing known still yields id; author
        /// and readers reuse the person schema for a single object and for a list.
        /// </summary>
        private static readonly DisplaySchema<Book> _books = new DisplaySchema<Book>
        {
            { "id", b => b.Id, Visibility.Always },
            { "title", b => b.Title },
            { "author", b => b.Author, _people },
            { "readers", b => b.Readers, _people },
        };

        /// <summary>
        /// Each key binds a Book property through a different formatter, so one build shows every
        /// format side by side.
        /// </summary>
        private static readonly DisplaySchema<Book> _formats = new DisplaySchema<Book>
        {
            { "value", b => b.Genre, EnumFormat.Value },
            { "name", b => b.Genre, EnumFormat.Name },
            { "description", b => b.Genre, EnumFormat.Description },
            { "member", b => b.Genre, EnumFormat.EnumMember },
            { "printed", b => b.Printed, DateTimeFormat.Timestamp },
            { "published", b => b.Published, DateTimeFormat.Timestamp },
            { "trimmed", b => b.Title, StringFormat.Trimmed },
            { "start", b => b.Title, StringFormat.TrimmedStart },
            { "end", b => b.Title, StringFormat.TrimmedEnd },
            { "upper", b => b.Title, new Upper() },
        };

        /// <summary>
        /// The null reader checks that a null list item stays null in the array instead of being
        /// dropped.
        /// </summary>
        private static readonly Book _dune = new Book
        {
            Id = 1,
            Title = "Dune",
            Author = new Person { Name = "Frank", Age = 60 },
            Readers = new List<Person> { new Person { Name = "Ann", Age = 30 }, null },
        };

        private const string WholeDune = "{\"id\":1,\"title\":\"Dune\",\"author\":{\"name\":\"Frank\",\"age\":60},"
            + "\"readers\":[{\"name\":\"Ann\",\"age\":30},null]}";

        /// <summary>
        /// Formatting.None gives compact text, so expectations can be exact strings with no
        /// whitespace.
        /// </summary>
        private static string Json(JToken token)
        {
            return token.ToString(Formatting.None);
        }

        [Fact]
        public void OneObjectGivesEveryBindingOrTheAlwaysOnesPlusThoseNamed()
        {
            // With no field list every binding is built; with a list, unknown names are ignored
            // and only id plus the named keys remain.
            Assert.Equal(WholeDune, Json(_books.JsonBuild(_dune)));
            Assert.Equal("{\"id\":1}", Json(_books.JsonBuild(_dune, new[] { "unknown" })));
            Assert.Equal("{\"id\":1,\"title\":\"Dune\"}", Json(_books.JsonBuild(_dune, new[] { "title" })));
        }

        [Fact]
        public void NestedObjectIsBuiltWithItsSchemaAndDottedNamesPickInsideIt()
        {
            // A dotted name selects the parent key and hands the rest to the nested schema, so
            // author holds name while age is left out.
            Assert.Equal("{\"id\":1,\"author\":{\"name\":\"Frank\"}}", Json(_books.JsonBuild(_dune, new[] { "author.name" })));
        }

        [Fact]
        public void ListOfNestedObjectsIsAnArrayWhoseNullItemsStayNull()
        {
            // The dotted selection applies to every item of the list, and the null item is still
            // written as null.
            Assert.Equal("{\"id\":1,\"readers\":[{\"age\":30},null]}", Json(_books.JsonBuild(_dune, new[] { "readers.age" })));
        }

        [Fact]
        public void NullValueAndNullNestedObjectGiveNull()
        {
            var book = new Book { Id = 2 };

            // Unset reference properties come out as null, not as an empty object or array.
            Assert.Equal("{\"id\":2,\"title\":null,\"author\":null,\"readers\":null}", Json(_books.JsonBuild(book)));
        }

        [Fact]
        public void GroupPutsFieldsOfTheSameObjectUnderOneKey()
        {
            // Adding a key with a schema of the same type and no getter groups fields of one
            // object under a nested key, which info.title then selects into.
            var schema = new DisplaySchema<Book>
            {
                { "id", b => b.Id, Visibility.Always },
                { "info", new DisplaySchema<Book> { { "title", b => b.Title } } },
            };

            Assert.Equal("{\"id\":1,\"info\":{\"title\":\"Dune\"}}", Json(schema.JsonBuild(_dune, new[] { "info.title" })));
        }

        [Fact]
        public void SchemaIsReusedByCopyAndByDerivedTypes()
        {
            // The copy constructor takes over the book bindings and adds genre; the copy is then
            // added whole to a Novel schema, since Novel derives from Book.
            var copy = new DisplaySchema<Book>(_books) { { "genre", b => b.Genre, Visibility.Always } };
            var novels = new DisplaySchema<Novel> { copy, { "series", n => n.Series, Visibility.Always } };
            var novel = new Novel { Id = 3, Genre = Genre.SciFi, Series = "Dune" };

            // With no format given, the enum is written as its number, 3.
            Assert.Equal("{\"id\":3,\"genre\":3,\"series\":\"Dune\"}", Json(novels.JsonBuild(novel, new[] { "unknown" })));
            // The original schema has no genre key, so adding to the copy left it unchanged, and a
            // Novel still builds through the Book schema.
            Assert.Equal("{\"id\":3}", Json(_books.JsonBuild(novel, new[] { "unknown" })));
            // A schema for Person, which Novel does not derive from, is rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => novels.Add(_people));
        }

        [Fact]
        public void ValuesAreFormatted()
        {
            var book = new Book
            {
                Title = "  Dune  ",
                Genre = Genre.SciFi,
                Printed = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc),
                Published = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero),
            };

            // DateTime and DateTimeOffset at the same UTC instant both give 1577836800 Unix
            // seconds; TrimmedStart keeps the trailing spaces and TrimmedEnd keeps the leading
            // ones.
            Assert.Equal("{\"value\":3,\"name\":\"SciFi\",\"description\":\"Science fiction\",\"member\":\"sci-fi\","
                + "\"printed\":1577836800,\"published\":1577836800,"
                + "\"trimmed\":\"Dune\",\"start\":\"Dune  \",\"end\":\"  Dune\",\"upper\":\"  DUNE  \"}",
                Json(_formats.JsonBuild(book)));
        }

        [Fact]
        public void FormatterThatFindsNoValueGivesNull()
        {
            // 99 names no member, so the Value format still writes 99 while the name, description
            // and member formats find nothing and write null.
            var book = new Book { Genre = (Genre)99 };

            Assert.Equal("{\"value\":99,\"name\":null,\"description\":null,\"member\":null}",
                Json(_formats.JsonBuild(book, new[] { "value", "name", "description", "member" })));
        }

        [Fact]
        public void RequestParametersPickTheFields()
        {
            // Blank entries in Properties and in the comma-separated string are dropped, and the
            // two sources are joined with Properties first.
            var parameters = new DisplayPropertiesParameters
            {
                Properties = new[] { "title", " " },
                CompoundProperties = "author.name,, ,readers.age",
            };

            Assert.Equal(new[] { "title", "author.name", "readers.age" }, parameters.Collect());
            Assert.Equal("{\"id\":1,\"title\":\"Dune\",\"author\":{\"name\":\"Frank\"},\"readers\":[{\"age\":30},null]}",
                Json(_books.JsonBuild(_dune, parameters)));
            // The cast picks the parameters overload; null parameters act like no field list, so
            // the whole object is built.
            Assert.Equal(WholeDune, Json(_books.JsonBuild(_dune, (DisplayPropertiesParameters)null)));
        }

        [Fact]
        public void ListBecomesJsonResultOfTheBuiltItems()
        {
            // BuildJsonResult builds each item with the schema and puts the array in
            // JsonResult.Value; a null list throws ArgumentNullException.
            var result = new[] { _dune }.BuildJsonResult(_books);

            Assert.Equal("[" + WholeDune + "]", JsonConvert.SerializeObject(result.Value));
            Assert.Throws<ArgumentNullException>(() => ((List<Book>)null).BuildJsonResult(_books));
        }
    }
}
