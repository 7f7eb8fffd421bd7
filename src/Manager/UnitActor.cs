using System.Net.Http.Headers;


namespace Server.Manager
{
}
