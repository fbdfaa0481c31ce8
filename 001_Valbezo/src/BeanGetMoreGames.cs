/// <summary>
/// Holds one entry of the game list built by ValbezoGetMoreGames: a game ID, a picture URL and a
/// link, all strings set by the constructor, each readable and writable through its property.
/// </summary>
public class BeanGetMoreGames {

    string gameID;
    string pictureURL;
    string link;


    public BeanGetMoreGames(string gameID, string pictureURL, string link) {
        this.gameID = gameID;
        this.pictureURL = pictureURL;
        this.link = link;
    }

    public string GameID
    {
        get
        {
            return gameID;
        }
        set
        {
            this.gameID = value;
        }
    }
    public string PictureURL
    {
        get
        {
            return pictureURL;
        }
        set
        {
            this.pictureURL = value;
        }
    }
    public string Link
    {
        get
        {
            return link;
        }
        set
        {
            this.link = value;
        }
    }
}
