{
Zed Autopsy
Research
1
zedphoto
0
0
}
{
A study of the Zed. It opens the Scorched Earth Protocol.
}
