{
Controls
Zedpedia
2
zedphoto
0
0
}
{
Press a squad's number key to select it. Press Enter to end the planning phase.
}
