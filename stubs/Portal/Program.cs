// Stand-in of the QuaraFen web portal: the login form, a session cookie, the portal page and the user id lookup.
// Users come from users.txt beside it, one "name:password:id" a line.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;

var users = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "users.txt"))
	.Select(line => line.Split(':'))
	.Where(fields => fields.Length == 3)
	.ToDictionary(fields => fields[0], fields => (Password: fields[1], Id: fields[2]));
var sessions = new ConcurrentDictionary<string, string>();

var app = WebApplication.Create(args);

string Lang(HttpContext context) => WebUtility.UrlEncode(context.Request.Query["lang"].FirstOrDefault() ?? "de");

string SessionUser(HttpContext context) => context.Request.Cookies.TryGetValue("session", out var session) && sessions.TryGetValue(session, out var name) ? name : null;

string UserId(IFormCollection form) => users.TryGetValue(form["username"].ToString(), out var user) && user.Password == form["password"] ? user.Id : null;

IResult Page(HttpContext context, string body) => Results.Content($"<!DOCTYPE html><html lang=\"{Lang(context)}\"><body>{body}</body></html>", "text/html; charset=utf-8");

IResult LoginForm(HttpContext context, string error) => Page(context,
	(error == null ? "" : $"<p class=\"error\">{error}</p>")
	+ $"<form id=\"loginForm\" method=\"post\" action=\"/login?lang={Lang(context)}\"><input name=\"username\"><input name=\"password\" type=\"password\"><button>Login</button></form>");

app.MapGet("/login", (HttpContext context) => SessionUser(context) == null ? LoginForm(context, null) : Results.Redirect("/portal?lang=" + Lang(context)));

app.MapPost("/login", async (HttpContext context) =>
{
	var form = await context.Request.ReadFormAsync();
	if (UserId(form) == null)
	{
		return LoginForm(context, "Wrong user name or password.");
	}
	var session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
	sessions[session] = form["username"];
	context.Response.Cookies.Append("session", session, new CookieOptions { HttpOnly = true });
	return Results.Redirect("/portal?lang=" + Lang(context));
});

app.MapGet("/portal", (HttpContext context) => SessionUser(context) is string name
	? Page(context, $"<h1>Hello, {WebUtility.HtmlEncode(name)}</h1><a id=\"logout\">Logout</a>")
	: Results.Redirect("/login?lang=" + Lang(context)));

app.MapPost("/userid", async (HttpContext context) => UserId(await context.Request.ReadFormAsync()) ?? "0");

app.Run();
