{
Infantry
Mercenaries
7
zedphoto
0
0
}
{
Ground assault force.
}
