/*
 * Wraps the list of per-player results from a game-over message.
 */
using System.Collections.Generic;

public class AlvaraJavaGameOverBean
{
    public List<AlvaraJavaGameOverPlayerBean> gameresults;
}
