{
Siege Artillery
Mercenaries
4
zedphoto
0
0
}
{
A 421mm siege cannon. It shells any point of the city after a short delay.
}
