/*
 * Hosts a minimal ASP.NET Core web app whose one controller serves an in-memory list of books as
 * JSON shaped by display schemas. Each schema maps output keys to getters on the model. A binding
 * can add a format for its value or a nested schema for related objects. The list endpoint builds
 * every book in full, while the single-book endpoint lets query parameters narrow which keys
 * appear.
 */
using Cyvatra.Libraries.CSharp.DisplaySchema;
using Cyvatra.Libraries.CSharp.DisplaySchema.DateTimes;
using Cyvatra.Libraries.CSharp.DisplaySchema.Enums;
using Cyvatra.Libraries.CSharp.DisplaySchema.Parameters;
using Cyvatra.Libraries.CSharp.DisplaySchema.Strings;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

var builder = WebApplication.CreateBuilder(args);
// The library's results are Newtonsoft JTokens: System.Text.Json would write them wrongly.
builder.Services.AddControllers().AddNewtonsoftJson();

var app = builder.Build();
app.MapControllers();
app.Run();

namespace Example
{
    public enum Genre
    {
        Novel,
        Poetry,
    }

    public class Author
    {
        public string Name { get; set; }
        public string Country { get; set; }
    }

    public class Book
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public Genre Genre { get; set; }
        public DateTimeOffset? Published { get; set; }
        public Author Author { get; set; }
        public List<Author> Translators { get; set; }
    }

    [ApiController]
    [Route("books")]
    public class BooksController : ControllerBase
    {
        private static readonly Author _herbert = new Author { Name = "Frank Herbert", Country = "USA" };

        private static readonly List<Book> _books = new List<Book>
        {
            new Book
            {
                Id = 1,
                Title = " Dune ",
                Genre = Genre.Novel,
                Published = new DateTimeOffset(1965, 8, 1, 0, 0, 0, TimeSpan.Zero),
                Author = _herbert,
                Translators = new List<Author> { new Author { Name = "Michel Demuth", Country = "France" } },
            },
            new Book { Id = 2, Title = "Dune Messiah", Genre = Genre.Novel, Author = _herbert, Translators = new List<Author>() },
        };

        /// <summary>
        /// Reused for the single author and the translators list; as the tests show, a list binding
        /// applies the nested schema to each item and yields an array.
        /// </summary>
        private static readonly DisplaySchema<Author> _authorSchema = new DisplaySchema<Author>
        {
            { "name", a => a.Name },
            { "country", a => a.Country },
        };

        private static readonly DisplaySchema<Book> _schema = new DisplaySchema<Book>
        {
            { "id", b => b.Id, Visibility.Always },
            { "title", b => b.Title, StringFormat.Trimmed },
            { "genre", b => b.Genre, EnumFormat.Name },
            { "published", b => b.Published, DateTimeFormat.Timestamp },
            { "author", b => b.Author, _authorSchema },
            { "translators", b => b.Translators, _authorSchema },
        };

        [HttpGet]
        public JsonResult GetAll()
        {
            // Builds every book with the full schema and wraps the resulting array in a
            // JsonResult.
            return _books.BuildJsonResult(_schema);
        }

        [HttpGet("{id}")]
        public JToken Get(int id, [FromQuery] DisplayPropertiesParameters parameters)
        {
            // Single throws InvalidOperationException when no book, or more than one, has the id.
            var book = _books.Single(b => b.Id == id);
            // The query parameters pick the fields; for example, properties=title yields the id
            // and the title only.
            return _schema.JsonBuild(book, parameters);
        }
    }
}
