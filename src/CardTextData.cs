/// <summary>
/// A serializable card's text: its question and its two answers.
/// </summary>
[System.Serializable]
public class CardTextData
{
    public string question;
    public string rightAnswer;
    public string leftAnswer;
}
