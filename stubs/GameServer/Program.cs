// Stand-in for the game server, which these machines lack: a plain HttpListener program that
// plays one map file the way src/Communicator.cs talks to the real server, for trying the client.
// Usage: dotnet run --project stubs/GameServer -- PORT MAPFILE
using System.Net;
using System.Text;

var port = int.Parse(args[0]);
var start = File.ReadAllLines(args[1]);
var games = new Dictionary<int, Game>();
var nextId = 1;

var listener = new HttpListener();
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"Stand-in game server listening on http://localhost:{port}/");

while (true)
{
    var context = listener.GetContext();
    var query = context.Request.QueryString;
    string answer;
    switch (context.Request.Url!.AbsolutePath)
    {
        case "/start":
            games[nextId] = new Game(start);
            answer = games[nextId].State(nextId++);
            break;
        case "/tah":
            if (!int.TryParse(query["id"], out var id) || !games.TryGetValue(id, out var game))
                answer = "Chyba: neznámá hra";
            else
            {
                answer = game.Move(id, query["pohyb"]);
                if (answer.StartsWith("Konec hry"))
                    games.Remove(id);
            }
            break;
        default:
            answer = "Chyba: neznámý požadavek";
            break;
    }
    var bytes = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = "text/plain; charset=utf-8";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

/// <summary>A player's position (0-based), held treasure and score.</summary>
class Player
{
    public int X, Y, Held, Score;

    public Player(string line)
    {
        var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        X = int.Parse(parts[0]) - 1;
        Y = int.Parse(parts[1]) - 1;
    }

    public override string ToString() => $"{X + 1} {Y + 1} {Held} {Score}";
}

/// <summary>One game: the moves left, the ten map rows of two-character cells and the players.</summary>
class Game
{
    int movesLeft;
    readonly string[] rows;
    readonly Player player;
    readonly Player? opponent;

    public Game(string[] start)
    {
        movesLeft = int.Parse(start[0]);
        rows = start[1..11].Select(r => r.Trim()).ToArray();
        player = new Player(start[11]);
        if (start.Length > 12 && start[12].Trim() != "")
            opponent = new Player(start[12]);
    }

    public string State(int id) =>
        string.Join("\n", new[] { id.ToString(), movesLeft.ToString() }.Concat(rows).Append(player.ToString())
            .Concat(opponent == null ? [] : [opponent.ToString()]));

    public string Move(int id, string? move)
    {
        var (dx, dy) = move switch { "N" => (0, -1), "D" => (0, 1), "L" => (-1, 0), "P" => (1, 0), _ => (0, 0) };
        if (dx == 0 && dy == 0)
            return $"Chyba: neznámý tah {move}";
        int x = player.X + dx, y = player.Y + dy;
        if (x < 0 || x > 9 || y < 0 || y > 9)
            return "Chyba: tah mimo mapu";
        var cell = rows[y].Substring(2 * x, 2);
        if (cell == "XX" || cell == "--")
            return "Chyba: tudy nelze projít";

        player.X = x;
        player.Y = y;
        movesLeft--;
        if (player.Held == 0 && char.IsDigit(cell[0]) && char.IsDigit(cell[1]))
        {
            player.Held = int.Parse(cell);
            rows[y] = rows[y].Remove(2 * x, 2).Insert(2 * x, "..");
        }
        else if (cell == "++")
        {
            player.Score += player.Held;
            player.Held = 0;
        }

        if (movesLeft == 0)
            return opponent == null ? $"Konec hry {player.Score}" : $"Konec hry {player.Score} {opponent.Score}";
        return State(id);
    }
}
