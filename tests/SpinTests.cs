/*
 * Checks the spin page handlers directly on a DefaultHttpContext, with no server or shared
 * fixture.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using Server.HTML;
using Xunit;

namespace Server.Tests;

public class SpinTests
{
    static async Task<string> Answer(Func<HttpContext, Task> handler, HttpContext context)
    {
        // The default response body discards output, so a MemoryStream is put in its place and
        // rewound after the handler runs.
        context.Response.Body = new MemoryStream();
        await handler(context);
        context.Response.Body.Position = 0;
        return new StreamReader(context.Response.Body).ReadToEnd();
    }

    [Fact]
    public async Task Spin_serves_the_page_and_echoes_the_choice_encoded()
    {
        Assert.Contains("action='/spin/random'", await Answer(Spin.Page, new DefaultHttpContext()));

        var post = new DefaultHttpContext();
        post.Request.Method = "POST";
        post.Request.ContentType = "application/x-www-form-urlencoded";
        // The form posts "<b>x</b>" URL-encoded; the handler is expected to return it
        // HTML-encoded.
        post.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes("selectedText=%3Cb%3Ex%3C%2Fb%3E"));
        Assert.Equal("The roulette landed on: &lt;b&gt;x&lt;/b&gt;!", await Answer(Spin.Random, post));
    }
}
