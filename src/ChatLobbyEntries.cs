public class ChatLobbyEntries {

public string content = string.Empty;
public bool ownText = false;
}
