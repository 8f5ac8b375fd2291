{
Barricades
Mercenaries
3
zedphoto
0
0
}
{
Barricades divert foot traffic.
}
