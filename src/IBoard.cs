/// <summary>
/// Gets and sets the text string shown on a board.
/// </summary>
interface IBoard
{
    void SetText(string str);
    string GetText();
}
